/*
 * Wraps a text box with fluent settings and a Win32 scroll-to-bottom. The constructor accepts any
 * TextBoxBase, but the TextBox property casts to TextBox. Every setter here therefore throws
 * InvalidCastException when given a different TextBoxBase, such as a RichTextBox.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Deska.FluentWindows
{
    public class TextBoxBuilder : ControlBuilder<TextBoxBuilder>
    {
        public TextBoxBuilder(TextBoxBase textBox)
            : base(textBox)
        {
        }

        public TextBox TextBox
        {
            get { return (TextBox) Control; }
        }

        public TextBoxBuilder Multiline()
        {
            TextBox.Multiline = true;
            return this;
        }

        /// <summary>
        /// Read-only text boxes take the Control background colour by default; passing true
        /// restores the normal Window colour.
        /// </summary>
        public TextBoxBuilder ReadOnly(bool windowBackColor)
        {
            TextBox.ReadOnly = true;
            if (windowBackColor)
            {
                TextBox.BackColor = Color.FromKnownColor(KnownColor.Window);
            }

            return this;
        }

        public TextBoxBuilder ScrollBars(ScrollBars value)
        {
            TextBox.ScrollBars = value;
            return this;
        }

        /// <summary>
        /// Sends WM_VSCROLL with SB_BOTTOM so the view jumps to the last line. Reading Handle
        /// creates the window handle if needed.
        /// </summary>
        public TextBoxBuilder ScrollToBottom()
        {
            const int WM_VSCROLL = 277;
            const int SB_BOTTOM = 7;

            SendMessage(TextBox.Handle, WM_VSCROLL, (IntPtr) SB_BOTTOM, IntPtr.Zero);
            return this;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
    }
}
