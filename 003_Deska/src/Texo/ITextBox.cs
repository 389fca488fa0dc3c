/*
 * Text box element with plain and styled text. AppendText writes text with its own colour and
 * font, while the SetText colour methods and their Reset pairs change colours separately. Colours
 * are Int32 values, as in ITexoGuiElement.BackgroundColor.
 */
namespace Deska.Texo
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    public interface ITextBox : ITexoGuiElement
    {
        Boolean Multiline { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ReadOnly")]
        Boolean ReadOnly { get; set; }

        /// <summary>
        /// A bool, so scroll bars are only on or off, with no per-axis choice.
        /// </summary>
        Boolean ScrollBars { get; set; }

        string SelectedText { get; }

        string Text { get; set; }

        Boolean WordWrap { get; set; }

        void AppendLine(string line);

        void AppendText(string text, Int32 color, string fontFamily, Single fontSize, Boolean bold, Boolean italic);

        void Clear();

        void MoveToLine(Int32 line);

        void ResetTextBackColor();

        void ResetTextForeColor();

        void ResumeLayout();

        void SetTextBackColor(Int32 color);

        void SetTextForeColor(Int32 color);

        void SuspendLayout();
    }
}
