/*
 * Property descriptor that keeps its value in its own field instead of reading it from a
 * component, so one named, typed value can appear in a property grid. GetValue and SetValue ignore
 * the component argument, so each descriptor instance holds exactly one value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Deska.Texo.WinForms.PropertyGridding {
    public class SimplePropertyDescriptor : PropertyDescriptor {
        #region Fields

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        readonly string propertyName;
        readonly Type propertyType;
        object propertyValue;

        #endregion
        #region Constructors
        
        /// <summary>
        /// The initial value is not checked against propertyType.
        /// </summary>
        public SimplePropertyDescriptor(string propertyName, Type propertyType, object propertyValue)
            : base(propertyName, GetAttributes()) {
            this.propertyName = propertyName;
            this.propertyType = propertyType;
            this.propertyValue = propertyValue;
        }

        #endregion
        #region Methods

        public override bool CanResetValue(object component) {
            return false;
        }

        public override object GetValue(object component) {
            return propertyValue;
        }

        /// <summary>
        /// CanResetValue returns false, so the grid is not expected to call this.
        /// </summary>
        public override void ResetValue(object component) {
            throw new NotImplementedException();
        }

        public override void SetValue(object component, object value) {
            propertyValue = value;
        }

        public override bool ShouldSerializeValue(object component) {
            return true;
        }

        public override Type ComponentType {
            get { return null; }
        }

        /// <summary>
        /// Always writable, with no per-instance setting.
        /// </summary>
        public override bool IsReadOnly {
            get { return false; }
        }

        public override Type PropertyType {
            get { return propertyType; }
        }

        static Attribute[] GetAttributes() {
            var attributes = new List<Attribute>();
            // RefreshProperties.All makes the grid query and repaint every property after this
            // value changes.
            attributes.Add(new RefreshPropertiesAttribute(RefreshProperties.All));
            return attributes.ToArray();
        }

        #endregion
    }
}
