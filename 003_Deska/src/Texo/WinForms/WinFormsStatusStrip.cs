/*
 * Wraps a WinForms StatusStrip as a Texo element that layout code reaches through Control. Labels
 * are added through this wrapper and each one is returned as its own label wrapper. Disposing the
 * wrapper disposes the strip, including a strip that was passed to the constructor.
 */
#region Using Directives

using System.Windows.Forms;

#endregion

namespace Deska.Texo.WinForms
{
    #region Using Directives

    using System;

    #endregion

    public class WinFormsStatusStrip : WinFormsTexoGuiElementBase, ITexoStatusStrip
    {
        private bool disposed;

        private StatusStrip statusStrip;

        public WinFormsStatusStrip()
        {
            this.statusStrip = new StatusStrip();
        }

        public WinFormsStatusStrip(StatusStrip statusStrip)
        {
            this.statusStrip = statusStrip;
            // Item Alignment, which AddLabel sets, is honoured only under a stack-with-overflow
            // layout; the table layout that StatusStrip uses by default ignores it.
            statusStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
        }

        public override bool IsFluid
        {
            get { return false; }
            set { throw new NotImplementedException(); }
        }

        public override Control Control
        {
            get { return this.statusStrip; }
        }

        public StatusStrip StatusStrip
        {
            get { return statusStrip; }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each call appends a new ToolStripStatusLabel to the strip and returns a fresh wrapper
        /// around it. labelId is not used. With leftAlign false the label is aligned to the right
        /// end of the strip.
        /// </summary>
        public ITexoStatusStripLabel AddLabel(string labelId, bool leftAlign)
        {
            var label = new ToolStripStatusLabel();
            label.Alignment = leftAlign ? ToolStripItemAlignment.Left : ToolStripItemAlignment.Right;

            statusStrip.Items.Add(label);
            return new WinFormsStatusStripLabel(label);
        }

        /// <summary>
        /// The disposed flag turns repeated Dispose calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing && this.statusStrip != null)
                {
                    this.statusStrip.Dispose();
                }

                this.disposed = true;
            }
        }
    }
}
