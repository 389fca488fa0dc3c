/*
 * Holds the per-column settings that ListViewBuilder records in AddColumn and reads back in
 * AddItem when formatting and aligning each value.
 */
using System;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class ListViewColumn
    {
        private HorizontalAlignment alignment;
        private Func<object, string> formatFunc;
        private string headerText;
        private Type valueType;

        /// <summary>
        /// Right alignment makes AddItem left-pad values shorter than ten characters.
        /// </summary>
        public HorizontalAlignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }

        /// <summary>
        /// When this is null, AddItem uses the value's ToString, or an empty string for a null
        /// value.
        /// </summary>
        public Func<object, string> FormatFunc
        {
            get
            {
                return formatFunc;
            }
            set
            {
                formatFunc = value;
            }
        }

        public string HeaderText
        {
            get
            {
                return headerText;
            }
            set
            {
                headerText = value;
            }
        }

        /// <summary>
        /// Set from the type argument of AddColumn.
        /// </summary>
        public Type ValueType
        {
            get
            {
                return valueType;
            }
            set
            {
                valueType = value;
            }
        }
    }
}
