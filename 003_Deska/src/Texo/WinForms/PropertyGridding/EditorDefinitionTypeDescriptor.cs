/*
 * Serves as the property grid's selected object and describes no class, events, converter or
 * editor of its own. Its properties come from the presenter's schema, one
 * EditorDefinitionPropertyDescriptor each. Every descriptor forwards to the presenter, so the grid
 * edits presenter values rather than fields of this object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Deska.AutoGui.PropertyEditing;
using Deska.Mvp;

namespace Deska.Texo.WinForms.PropertyGridding {
    public class EditorDefinitionTypeDescriptor : ICustomTypeDescriptor {
        #region Fields

        readonly IEditorPresenter presenter;
        readonly ITypeConvertersRegistry typeConvertersRegistry;
        #endregion

        #region Constructors

        public EditorDefinitionTypeDescriptor(IEditorPresenter presenter, ITypeConvertersRegistry typeConvertersRegistry) {
            this.presenter = presenter;
            this.typeConvertersRegistry = typeConvertersRegistry;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Passing null gives an empty collection.
        /// </summary>
        public AttributeCollection GetAttributes() {
            return new AttributeCollection(null);
        }

        public string GetClassName() {
            return null;
        }

        public string GetComponentName() {
            return null;
        }

        public TypeConverter GetConverter() {
            return null;
        }

        public EventDescriptor GetDefaultEvent() {
            return null;
        }

        public PropertyDescriptor GetDefaultProperty() {
            return null;
        }

        public object GetEditor(Type editorBaseType) {
            return null;
        }

        public EventDescriptorCollection GetEvents() {
            return new EventDescriptorCollection(null);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes) {
            return new EventDescriptorCollection(null);
        }

        /// <summary>
        /// Descriptors are built again on each call, so schema changes show the next time the grid
        /// asks; their order follows ListProperties.
        /// </summary>
        public PropertyDescriptorCollection GetProperties() {
            var list = new List<PropertyDescriptor>();
            foreach (EditorProperty property in presenter.Schema.ListProperties()) {
                var propertyDescriptor = new EditorDefinitionPropertyDescriptor(property, presenter, typeConvertersRegistry);
                list.Add(propertyDescriptor);
            }
            return new PropertyDescriptorCollection(list.ToArray());
        }

        /// <summary>
        /// The attribute filter is ignored and the full list is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            return GetProperties();
        }

        /// <summary>
        /// The grid then passes this object as the component to each descriptor, which ignores it.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) {
            return this;
        }

        #endregion
    }
}
