/*
 * Shared base for WinForms-backed Texo elements. Subclasses supply the native Control and the
 * fluid flag. Every other member here reads or writes that control, so visibility, colour, margin,
 * padding and font act on it directly, and NativeControl returns the same object as Control.
 */
#region Using Directives

using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Deska.Texo.WinForms
{
    public abstract class WinFormsTexoGuiElementBase : IWinFormsTexoGuiElement
    {
        public abstract bool IsFluid { get; set; }

        public abstract Control Control { get; }

        public object NativeControl
        {
            get { return this.Control; }
        }

        /// <summary>
        /// The colour is stored as a 32-bit ARGB integer through ToArgb, and FromArgb reverses it.
        /// For example, opaque red is 0xFFFF0000, which is -65536 as an int.
        /// </summary>
        public int BackgroundColor
        {
            get { return this.Control.BackColor.ToArgb(); }
            set { this.Control.BackColor = Color.FromArgb(value); }
        }

        public bool IsVisible
        {
            get { return this.Control.Visible; }
            set { this.Control.Visible = value; }
        }

        /// <summary>
        /// The getter copies the control's four margin edges into a new value on each call, so
        /// changing that value has no effect until it is assigned back.
        /// </summary>
        public Padding ElementMargin
        {
            get
            {
                return new Padding(
                    this.Control.Margin.Left, 
                    this.Control.Margin.Top, 
                    this.Control.Margin.Right, 
                    this.Control.Margin.Bottom);
            }

            set
            {
                this.Control.Margin =
                    new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom);
            }
        }

        public Padding ElementPadding
        {
            get
            {
                return new Padding(
                    this.Control.Padding.Left, 
                    this.Control.Padding.Top, 
                    this.Control.Padding.Right, 
                    this.Control.Padding.Bottom);
            }

            set
            {
                this.Control.Padding =
                    new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom);
            }
        }

        /// <summary>
        /// Builds a new Font on each call, and only Bold or Regular can be chosen.
        /// </summary>
        public void SetFont(string fontFamilyName, float fontSize, bool bold)
        {
            this.Control.Font = new Font(fontFamilyName, fontSize, bold ? FontStyle.Bold : FontStyle.Regular);
        }
    }
}
