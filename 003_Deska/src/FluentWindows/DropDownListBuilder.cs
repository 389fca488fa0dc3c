/*
 * Turns a ComboBox into a fixed list of typed values. Each entry is a text-and-value pair shown by
 * its text, and the values can be filled from an enum. When the selection changes, the chosen
 * value is passed to a registered callback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class DropDownListBuilder<TElement> : ControlBuilder<DropDownListBuilder<TElement>>
    {
        private Action<TElement> itemSelectedAction;

        public DropDownListBuilder(ComboBox comboBox): base(comboBox)
        {
            this.ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // Entries are KeyValuePair items whose Key holds the visible text.
            this.ComboBox.DisplayMember = "key";
        }

        public DropDownListBuilder<TElement> AddValue(TElement value, string text)
        {
            ComboBox.Items.Add(new KeyValuePair<string, TElement>(text, value));
            return this;
        }

        /// <summary>
        /// Stores the action and subscribes to the combo box's SelectedIndexChanged event.
        /// </summary>
        public DropDownListBuilder<TElement> OnSelectedItemChanged(Action<TElement> itemSelectedAction)
        {
            this.itemSelectedAction = itemSelectedAction;
            ComboBox.SelectedIndexChanged += SelectedIndexChanged;
            return this;
        }

        /// <summary>
        /// Pairs the texts with the enum's members in the order Enum.GetValues returns them. For an
        /// enum with three members and the texts {"Low", "High"}, the third member is left out;
        /// more texts than members throw ArgumentException. The first entry is then selected, and a
        /// non-enum element type throws NotSupportedException.
        /// </summary>
        public DropDownListBuilder<TElement> SetValues(string[] values)
        {
            ComboBox.Items.Clear();
            if (typeof(TElement).IsEnum)
            {
                Array valueArray = Enum.GetValues(typeof(TElement));
                if (values.Length > valueArray.Length)
                {
                    throw new ArgumentException(@"Too many strings for too little values.");
                }

                int c = 0;
                foreach (int value in valueArray)
                {
                    if (c >= values.Length)
                    {
                        break;
                    }

                    object enumValue = Enum.ToObject(typeof(TElement), value);
                    AddValue((TElement)enumValue, values[c++]);
                }

                ComboBox.SelectedIndex = 0;
            }
            else
            {
                throw new NotSupportedException();
            }

            return this;
        }

        protected ComboBox ComboBox
        {
            get { return (ComboBox)Control; }
        }

        /// <summary>
        /// Reads the selected entry back as the pair that AddValue stored and passes on its value.
        /// </summary>
        private void SelectedIndexChanged(object sender, EventArgs e)
        {
            if (itemSelectedAction != null)
            {
                itemSelectedAction(((KeyValuePair<string, TElement>)ComboBox.SelectedItem).Value);
            }
        }
    }
}
