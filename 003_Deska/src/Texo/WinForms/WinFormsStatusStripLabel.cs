/*
 * Adapts one ToolStripStatusLabel to the Texo label interface. Text, margin, padding and font read
 * and write the wrapped label directly, while fluidity and visibility report fixed values.
 * WinFormsStatusStrip.AddLabel creates these wrappers, and disposing one disposes the label it
 * wraps.
 */
#region Using Directives

using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Deska.Texo.WinForms
{
    using System;

    public class WinFormsStatusStripLabel : ITexoStatusStripLabel
    {
        private readonly ToolStripStatusLabel label;

        private bool disposed;

        public WinFormsStatusStripLabel(ToolStripStatusLabel label)
        {
            this.label = label;
        }

        /// <summary>
        /// This passes straight through to the native label, so text set on the label from
        /// elsewhere is returned here.
        /// </summary>
        public string Text
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public object NativeControl
        {
            get { return this.label; }
        }

        public int BackgroundColor
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage(
                "Microsoft.Design", 
                "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
            get { throw new NotImplementedException(); }

            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Always reports non-fluid, and assigning it throws InvalidOperationException, so layout
        /// code must only read it.
        /// </summary>
        public bool IsFluid
        {
            get { return false; }

            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// Always reports true, and assignments are ignored, so setting false does not hide the
        /// label.
        /// </summary>
        public bool IsVisible
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// The getter builds a new value from the label's four margin edges on each call, so
        /// changing the returned value does not affect the label. Only assigning the property does,
        /// and the setter copies each edge into a new WinForms Padding.
        /// </summary>
        public Padding ElementMargin
        {
            get
            {
                return new Padding(
                    this.label.Margin.Left, this.label.Margin.Top, this.label.Margin.Right, this.label.Margin.Bottom);
            }

            set
            {
                this.label.Margin = new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom);
            }
        }

        /// <summary>
        /// This works like ElementMargin but acts on the label's inner padding.
        /// </summary>
        public Padding ElementPadding
        {
            get
            {
                return new Padding(
                    this.label.Padding.Left, this.label.Padding.Top, this.label.Padding.Right, this.label.Padding.Bottom);
            }

            set 
            {
                this.label.Padding = new System.Windows.Forms.Padding(value.Left, value.Top, value.Right, value.Bottom);
            }
        }

        /// <summary>
        /// Builds a new Font on each call. bold selects Bold and false selects Regular, so any
        /// italic or underline on the current font is replaced.
        /// </summary>
        public void SetFont(string fontFamilyName, float fontSize, bool bold)
        {
            this.label.Font = new Font(fontFamilyName, fontSize, bold ? FontStyle.Bold : FontStyle.Regular);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated Dispose calls no-ops, and only a managed dispose
        /// releases the label.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing && this.label != null)
                {
                    this.label.Dispose();
                }

                this.disposed = true;
            }
        }
    }
}
