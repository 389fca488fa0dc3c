/*
 * Wraps a RichTextBox for log-style output. AppendLine trims the oldest lines so the box stays
 * under the MaxLines cap, appends the new line and scrolls to the bottom through a Win32 message.
 * The other setters configure the box fluently.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class RichTextBoxBuilder : ControlBuilder<RichTextBoxBuilder>
    {
        /// <summary>
        /// The default cap is 1000 lines; MaxLines changes it for later AppendLine calls.
        /// </summary>
        private int maxLines = 1000;

        public RichTextBoxBuilder(RichTextBox richTextBox)
            : base(richTextBox)
        {
        }

        public RichTextBox RichTextBox
        {
            get { return (RichTextBox) Control; }
        }

        public RichTextBoxBuilder AppendLine(string line)
        {
            // Layout is suspended while the text is trimmed and appended, then resumed once at the
            // end.
            RichTextBox.SuspendLayout();

            // Each pass removes the first line plus one separator character. Example: if the first
            // line is "abc", Substring(4) drops "abc" and its "\n". Reassigning Text drops
            // character formatting. The cap needs to be at least 1; otherwise the loop throws once
            // the box runs out of lines.
            while (RichTextBox.Lines.Length >= maxLines)
            {
                var length = RichTextBox.Lines[0].Length;
                RichTextBox.Text = RichTextBox.Text.Substring(length + "\n".Length);
            }

            RichTextBox.AppendText(line);
            RichTextBox.AppendText(Environment.NewLine);
            ScrollToBottom();
            RichTextBox.ResumeLayout();

            return this;
        }

        public RichTextBoxBuilder MaxLines(int value)
        {
            maxLines = value;
            return this;
        }

        public RichTextBoxBuilder Multiline()
        {
            RichTextBox.Multiline = true;
            return this;
        }

        public RichTextBoxBuilder ReadOnly(bool windowBackColor)
        {
            RichTextBox.ReadOnly = true;
            if (windowBackColor)
            {
                RichTextBox.BackColor = Color.FromKnownColor(KnownColor.Window);
            }

            return this;
        }

        public RichTextBoxBuilder ScrollBars(RichTextBoxScrollBars value)
        {
            RichTextBox.ScrollBars = value;
            return this;
        }

        /// <summary>
        /// Sends WM_VSCROLL with SB_BOTTOM to move the vertical scroll position to the end. Reading
        /// Handle creates the window handle if it does not exist yet.
        /// </summary>
        public RichTextBoxBuilder ScrollToBottom()
        {
            const int WM_VSCROLL = 277;
            const int SB_BOTTOM = 7;

            SendMessage(RichTextBox.Handle, WM_VSCROLL, (IntPtr) SB_BOTTOM, IntPtr.Zero);
            return this;
        }

        /// <summary>
        /// Direct P/Invoke to user32 SendMessage, called synchronously on the UI thread.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
    }
}
