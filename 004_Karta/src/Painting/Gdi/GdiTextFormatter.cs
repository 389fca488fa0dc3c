using System;
using System.Collections.Generic;
using Valtenor.Cartography;
using Valtenor.Common;
using Valtenor.Common.GoodPolicies;
using Valtenor.Geometry;

namespace Karta.Painting.Gdi
{
	/// <summary>
	/// Lays out multi-line text with the widths of a text measurer: the text is split at its line
	/// ends and each paragraph is wrapped at spaces so that no line is wider than the maximum width
	/// (a single word wider than that gets a line of its own). Lines follow each other at the
	/// typeface line height times the style's text-line-spacing. Each line is aligned on its own
	/// around x; the whole block is aligned vertically around y. Outlined text is printed in two
	/// passes, outlines first, so no outline covers a neighbouring glyph's fill.
	/// </summary>
	[ThreadUnsafe]
	public class GdiTextFormatter : ITextFormatter
	{
		private readonly ITextMeasurer textMeasurer;
		private float lineSpacing = 1f;
		private bool textOutlined;
		private bool disposed;

		public GdiTextFormatter(ITextMeasurer textMeasurer)
		{
			this.textMeasurer = textMeasurer;
		}

		public void SetTypeface(PaintStyling style)
		{
			textMeasurer.SetTypeface(style);
			lineSpacing = style.Get("text-line-spacing", 1f);
			textOutlined = style.IsTextOutlined();
		}

		public void ChangeFontStretch(float fontStretch)
		{
			textMeasurer.ChangeFontStretch(fontStretch);
		}

		/// <summary>
		/// Each line goes to the printer with its top-left corner, its width and the line height.
		/// Empty lines print nothing but still take their place.
		/// </summary>
		public void FormatText(string text, float x, float y, float maxWidth, Alignment horizontalAlignment,
			Alignment verticalAlignment, ITextPrinter printer)
		{
			IList<LineOfText> lines = BreakIntoLines(text, maxWidth);
			float lineHeight = LineHeight;
			float top = AlignStart(y, CalculateBlockHeight(lines.Count), verticalAlignment);

			int passCount = textOutlined ? 2 : 1;
			for (int pass = 0; pass < passCount; pass++)
			{
				TextPaintingMode textPaintingMode = TextPaintingMode.PaintEverything;
				if (passCount == 2)
				{
					textPaintingMode = pass == 0 ? TextPaintingMode.PaintOutline : TextPaintingMode.PaintInner;
				}

				printer.BeginPrinting(textPaintingMode);
				for (int i = 0; i < lines.Count; i++)
				{
					LineOfText line = lines[i];
					if (line.IsEmpty)
					{
						continue;
					}
					printer.PrintText(line.Text, AlignStart(x, line.Width, horizontalAlignment), top + i * lineHeight, line.Width, lineHeight);
				}
				printer.EndPrinting();
			}
		}

		/// <summary>
		/// The bounds of the block FormatText would print: as wide as its widest line and as high
		/// as the line advances plus one typeface height.
		/// </summary>
		public Bounds2 MeasureText(string text, float x, float y, float maxWidth, Alignment horizontalAlignment,
			Alignment verticalAlignment)
		{
			IList<LineOfText> lines = BreakIntoLines(text, maxWidth);

			float blockWidth = 0;
			foreach (LineOfText line in lines)
			{
				blockWidth = Math.Max(blockWidth, line.Width);
			}
			float blockHeight = CalculateBlockHeight(lines.Count);

			float left = AlignStart(x, blockWidth, horizontalAlignment);
			float top = AlignStart(y, blockHeight, verticalAlignment);
			return new Bounds2(left, top, left + blockWidth, top + blockHeight);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing && textMeasurer != null)
				{
					textMeasurer.Dispose();
				}
				disposed = true;
			}
		}

		private float LineHeight
		{
			get { return textMeasurer.TypefaceLineHeight * lineSpacing; }
		}

		private float CalculateBlockHeight(int linesCount)
		{
			if (linesCount == 0)
			{
				return 0;
			}
			return (linesCount - 1) * LineHeight + textMeasurer.TypefaceHeight;
		}

		/// <summary>
		/// Near puts the anchor at the start (left or top), Center in the middle and Far at the
		/// end: anchor 100 with extent 40 starts at 100, 80 and 60.
		/// </summary>
		private static float AlignStart(float anchor, float extent, Alignment alignment)
		{
			switch (alignment)
			{
				case Alignment.Near:
					return anchor;
				case Alignment.Center:
					return anchor - extent / 2;
				case Alignment.Far:
					return anchor - extent;
				default:
					throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Runs of spaces count as one word break. A word is moved to the next line when adding it
		/// (with its leading space) would make the line wider than maxWidth.
		/// </summary>
		private IList<LineOfText> BreakIntoLines(string text, float maxWidth)
		{
			List<LineOfText> lines = new List<LineOfText>();

			foreach (string paragraph in StringEx.SplitIntoLines(text))
			{
				LineOfText line = new LineOfText();
				foreach (string word in paragraph.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (line.IsEmpty)
					{
						line.Append(word, textMeasurer.MeasureTextWidth(word));
						continue;
					}

					string piece = " " + word;
					float pieceWidth = textMeasurer.MeasureTextWidth(piece);
					if (line.Width + pieceWidth > maxWidth)
					{
						lines.Add(line);
						line = new LineOfText();
						line.Append(word, textMeasurer.MeasureTextWidth(word));
					}
					else
					{
						line.Append(piece, pieceWidth);
					}
				}
				lines.Add(line);
			}

			return lines;
		}
	}
}
