/*
 * String converter that gives a property grid a drop-down limited to a fixed set of values. The
 * allowed values are copied into a StandardValuesCollection once at construction, and that same
 * collection is returned on every request.
 */
using System.Collections;
using System.ComponentModel;

namespace Deska.Texo.WinForms.PropertyGridding
{
    public class ValuePickListTypeConverter : StringConverter
    {
        #region Fields

        private TypeConverter.StandardValuesCollection standardValues;

        #endregion

        #region Constructors

        public ValuePickListTypeConverter(IEnumerable allowedValues)
        {
            var list = new ArrayList();
            // Copying keeps the order of the source, and later changes to the source enumerable do
            // not alter the list.
            foreach (var allowedValue in allowedValues)
            {
                list.Add(allowedValue);
            }

            standardValues = new TypeConverter.StandardValuesCollection(list);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Exclusive values make the grid offer only the listed entries, not free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return standardValues;
        }

        #endregion
    }
}
