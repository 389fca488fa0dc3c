/*
 * Adapts a WinForms TextBox to ITextBox and records where each line added through AppendLine
 * starts, so MoveToLine can select and scroll to it. Colours apply to the whole box. Clear empties
 * both the text and the recorded offsets.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

namespace Deska.Texo.WinForms
{
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public class WinFormsTextBox : WinFormsTexoGuiElementBase, ITextBox
	{
		/// <summary>
		/// Entry i is the text length just before the i-th AppendLine; only AppendLine and Clear
		/// maintain it, so text from AppendText or the Text setter is not indexed.
		/// </summary>
		readonly List<int> linesOffsets = new List<int>();
		readonly TextBox textBox;

		public WinFormsTextBox()
		{
			textBox = new TextBox();
		}

		public void AppendText(string text, int color, string fontFamily, float fontSize, bool bold, bool italic)
		{
			// Selecting the new text and then zeroing the length leaves the caret at its start:
			// with "ab" present, appending "cd" gives offset 2, Select(2, 2), then a caret at 2.
			var offset = textBox.Text.Length;
			textBox.AppendText(text);

			textBox.Select(offset, text.Length);
			textBox.SelectionLength = 0;
		}

		public override bool IsFluid { get; set; }

		public override Control Control { get { return textBox; } }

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
				// The back colour is set to ControlLightLight whether the value is true or false.
				textBox.BackColor = SystemColors.ControlLightLight;
			}
		}

		public bool ScrollBars
		{
			// Only Both counts as true; a box showing a single scroll bar reports false.
			get { return textBox.ScrollBars == System.Windows.Forms.ScrollBars.Both; }
			set { textBox.ScrollBars = value ? System.Windows.Forms.ScrollBars.Both : System.Windows.Forms.ScrollBars.None; }
		}

		public string SelectedText { get { return textBox.SelectedText; } }
		public string Text { get { return textBox.Text; } set { textBox.Text = value; } }

		public void MoveToLine(int line)
		{
			textBox.SelectionStart = linesOffsets[line];
			textBox.SelectionLength = 2;
			textBox.ScrollToCaret();
		}

		public bool WordWrap { get { return textBox.WordWrap; } set { textBox.WordWrap = value; } }

		public void SuspendLayout()
		{
			textBox.SuspendLayout();
		}

		public void ResumeLayout()
		{
			textBox.ResumeLayout();
		}

		public void AppendLine(string line)
		{
			// The offset is taken before appending, so it marks where the line begins.
			linesOffsets.Add(textBox.TextLength);
			var extraLine = line + Environment.NewLine;

			textBox.AppendText(extraLine);
		}

		public void Clear()
		{
			textBox.Clear();
			linesOffsets.Clear();
		}

		public void SetTextForeColor(int color)
		{
			// The int is read as a 32-bit ARGB value with alpha in the top byte.
			textBox.ForeColor = Color.FromArgb(color);
		}

		public void SetTextBackColor(int color)
		{
			textBox.BackColor = Color.FromArgb(color);
		}

		public void ResetTextForeColor()
		{
		}

		public void ResetTextBackColor()
		{
		}
	}
}
