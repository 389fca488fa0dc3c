/*
 * Exposes one EditorProperty of an editor schema to the WinForms property grid, forwarding reads
 * and writes to the IEditorPresenter by property id and ignoring the grid's component argument.
 * The metadata entries "hidden", "readonly", "category" and "description" become grid attributes.
 * The converter comes from the property's allowed values, from a type converter registry, or from
 * the base descriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Deska.AutoGui.PropertyEditing;
using Deska.Mvp;

namespace Deska.Texo.WinForms.PropertyGridding
{
    public class EditorDefinitionPropertyDescriptor : PropertyDescriptor
    {
        #region Fields

        private readonly EditorProperty property;
        private readonly IEditorPresenter presenter;
        private readonly ITypeConvertersRegistry typeConvertersRegistry;

        #endregion

        #region Constructors

        /// <summary>
        /// Attributes are computed once here, so later metadata changes do not reach them, while
        /// IsReadOnly reads the "readonly" entry again on every call.
        /// </summary>
        public EditorDefinitionPropertyDescriptor(EditorProperty property, IEditorPresenter presenter, ITypeConvertersRegistry typeConvertersRegistry)
            : base(property.Id, GetAttributes(property))
        {
            this.property = property;
            this.presenter = presenter;
            this.typeConvertersRegistry = typeConvertersRegistry;
        }

        #endregion

        #region Methods

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override TypeConverter Converter
        {
            get
            {
                // Order matters: a pick list of allowed values wins over any registered converter
                // for the type, and a new pick-list converter is created on every access.
                if (property.IsEnumeration)
                {
                    return new ValuePickListTypeConverter(property.AllowedValues);
                }

                if (typeConvertersRegistry.HasTypeConverterFor(property.Type))
                {
                    return typeConvertersRegistry.GetTypeConverterFor(property.Type);
                }

                return base.Converter;
            }
        }

        public override object GetValue(object component)
        {
            return presenter.GetPropertyValue(property.Id);
        }

        public override void ResetValue(object component)
        {
            throw new NotImplementedException();
        }

        public override void SetValue(object component, object value)
        {
            presenter.SetPropertyValue(property.Id, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override Type ComponentType
        {
            // No component type is reported; the component is never used, since values live in the
            // presenter.
            get { return null; }
        }

        public override bool IsReadOnly
        {
            // Case-insensitive, so "True" or "TRUE" count; any other value, including null,
            // compares unequal and leaves the property editable.
            get { return string.Compare(property["readonly"], "true", StringComparison.OrdinalIgnoreCase) == 0; }
        }

        public override Type PropertyType
        {
            get { return property.Type; }
        }

        /// <summary>
        /// For example, metadata hidden="True" and category="Layout" yields
        /// BrowsableAttribute(false) and CategoryAttribute("Layout"), and nothing else.
        /// </summary>
        static Attribute[] GetAttributes(EditorProperty property)
        {
            var attributes = new List<Attribute>();

            if (string.Compare(property["hidden"], "true", StringComparison.OrdinalIgnoreCase) == 0)
            {
                attributes.Add(new BrowsableAttribute(false));
            }

            if (string.Compare(property["readonly"], "true", StringComparison.OrdinalIgnoreCase) == 0)
            {
                attributes.Add(new ReadOnlyAttribute(true));
            }

            if (property.HasMetadata("category"))
            {
                attributes.Add(new CategoryAttribute(property["category"]));
            }

            if (property.HasMetadata("description"))
            {
                attributes.Add(new DescriptionAttribute(property["description"]));
            }

            return attributes.ToArray();
        }

        #endregion
    }
}
