/*
 * Wraps a WinForms RichTextBox as a Texo text box with styled appending and jump-to-line support.
 * AppendLine records where each line starts in linesOffsets so MoveToLine can find it later, and
 * Clear empties both the text and those offsets. Colours are passed as ARGB integers, and detected
 * links are opened by passing their text to Process.Start.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsRichTextBox : WinFormsTexoGuiElementBase, ITextBox
	{
		private readonly System.Windows.Forms.RichTextBox textBox;
		/// <summary>
		/// Holds the start offset of each line added by AppendLine, in call order; text added by
		/// AppendText or the Text setter is not recorded here.
		/// </summary>
		private List<int> linesOffsets = new List<int>();

		public WinFormsRichTextBox()
		{
			textBox = new System.Windows.Forms.RichTextBox();
			textBox.DetectUrls = true;
			textBox.LinkClicked += OnLinkClicked;
		}

		public override bool IsFluid
		{
			get; set;
		}

		public override Control Control
		{
			get { return textBox; }
		}

		public bool Multiline
		{
			get { return textBox.Multiline; }
			set { textBox.Multiline = value; }
		}

		public bool ReadOnly
		{
			get { return textBox.ReadOnly; }
			set
			{
				textBox.ReadOnly = value;
				// The back colour becomes ControlLightLight whichever value is assigned.
				textBox.BackColor = SystemColors.ControlLightLight;
			}
		}

		public bool ScrollBars
		{
			get { return textBox.ScrollBars == RichTextBoxScrollBars.Both; }
			set { textBox.ScrollBars = value ? RichTextBoxScrollBars.Both : RichTextBoxScrollBars.None; }
		}

		public string SelectedText
		{
			get { return textBox.SelectedText; }
		}

		public string Text
		{
			get { return textBox.Text; }
			set { textBox.Text = value; }
		}

		public bool WordWrap
		{
			get { return textBox.WordWrap; }
			set { textBox.WordWrap = value; }
		}

		public void AppendLine(string line)
		{
			// The offset is the length before appending: if the box holds 10 characters, this line
			// is recorded as starting at 10.
			linesOffsets.Add(textBox.TextLength);
			textBox.AppendText(line + System.Environment.NewLine);
		}

		public void AppendText(string text, int color, string fontFamily, float fontSize, bool bold, bool italic)
		{
			int textLen = textBox.Text.Length;
			textBox.AppendText(text);
			// Selecting just the appended range, from the old length for text.Length characters,
			// limits the colour and font to the new text; the selection is collapsed again at the
			// end.
			textBox.Select(textLen, text.Length);
			textBox.SelectionColor = Color.FromArgb(color);
			using (Font font = new Font(fontFamily, fontSize, (bold ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular)))
			{
				textBox.SelectionFont = font;
			}
			textBox.SelectionLength = 0;
		}

		public void Clear()
		{
			// The recorded line offsets are cleared together with the text.
			linesOffsets.Clear();
			textBox.Clear();
		}

		public void MoveToLine(int line)
		{
			// line counts AppendLine calls from 0; a value outside the recorded range throws
			// ArgumentOutOfRangeException.
			textBox.SelectionStart = linesOffsets[line];
			textBox.SelectionLength = 2;
			textBox.ScrollToCaret();
		}

		public void ResetTextBackColor()
		{
			textBox.SelectionBackColor = textBox.BackColor;
		}

		public void ResetTextForeColor()
		{
			textBox.SelectionColor = textBox.ForeColor;
		}

		public void ResumeLayout()
		{
			textBox.ResumeLayout();
		}

		public void SetTextBackColor(int color)
		{
			textBox.SelectionBackColor = Color.FromArgb(color);
		}

		public void SetTextForeColor(int color)
		{
			textBox.SelectionColor = Color.FromArgb(color);
		}

		public void SuspendLayout()
		{
			textBox.SuspendLayout();
		}

		private static void OnLinkClicked(object sender, LinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(e.LinkText);
		}
	}
}
