using System;
using System.Drawing;
using Valtenor.Cartography;
using Valtenor.Geometry;

namespace Karta.Painting.Gdi
{
	/// <summary>
	/// Widths and heights are measured once at NominalTypefaceSize and cached, normalized, in the
	/// typeface kerning info. They are then scaled to the current size. SetTypeface must be called
	/// before any measurement.
	/// </summary>
	public class FastGdiTextMeasurer : ITextMeasurer, IDisposable
	{
		/// <summary>
		/// The typeface size at which the widths are measured and then saved in the dictionary.
		/// </summary>
		public const float NominalTypefaceSize = 100;

		private bool disposed = false;

		private float fontStretch;
		private readonly IKerningDatabase kerningDatabase;
		private float letterSpacingInPixels;
		private Bitmap measuringBitmap;
		private Font measuringFont;
		private Graphics measuringGraphics;
		private StringFormat measuringStringFormat;
		private float? typefaceHeight;
		private ITypefaceKerningInfo typefaceKerningInfo;
		private float? typefaceLineHeight;
		private float typefaceSize;

		public FastGdiTextMeasurer(IKerningDatabase kerningDatabase)
		{
			this.kerningDatabase = kerningDatabase;
			// Typographic format adds no padding, so single-glyph widths add up close to the width
			// of the whole string.
			this.measuringStringFormat = StringFormat.GenericTypographic;
		}

		/// <summary>
		/// Gets the normalized typeface line height.
		/// </summary>
		public float TypefaceLineHeight
		{
			get
			{
				lock (this)
				{
					if (!this.typefaceLineHeight.HasValue)
					{
						this.GetFontVerticalSizes();
					}

					// Without SetTypeface the kerning info is null and GetFontVerticalSizes throws
					// NullReferenceException.
					return this.typefaceLineHeight.Value;
				}
			}
		}

		/// <summary>
		/// Gets the normalized typeface height.
		/// </summary>
		public float TypefaceHeight
		{
			get
			{
				lock (this)
				{
					if (!this.typefaceHeight.HasValue)
					{
						this.GetFontVerticalSizes();
					}

					return this.typefaceHeight.Value;
				}
			}
		}

		/// <summary>
		/// Gets the typeface kerning info.
		/// </summary>
		public ITypefaceKerningInfo TypefaceKerningInfo
		{
			get
			{
				return typefaceKerningInfo;
			}
		}


		public void SetTypeface(PaintStyling style)
		{
			this.typefaceSize = style.Get("font-size", 8f);
			this.fontStretch = style.Get("font-stretch", 1f);
			FontStyle fontStyle = GdiPainter.PaintStylingToFontStyle(style);
			// Spacing is a fraction of the font size: 0.1 at size 12 gives 1.2 px per character.
			this.letterSpacingInPixels = style.Get("text-letter-spacing", 0f) * this.typefaceSize;

			// Cached vertical sizes depend on the size ratio and must be recomputed for the new
			// typeface.
			this.typefaceHeight = null;
			this.typefaceLineHeight = null;

			// Kerning info is looked up by family and style only. This works because cached values
			// are normalized to the nominal size.
			this.typefaceKerningInfo = this.kerningDatabase.GetTypefaceKerningInfo(style.Get("font-family", "Arial"), fontStyle);

			// Forces the next measurement to create a font with the new family and style. The
			// measuring bitmap is kept.
			this.DisposeOfMeasuringFont();
		}

		public void ChangeFontStretch(float fontStretch)
		{
			// Only per-character widths use stretch, so nothing cached needs resetting. Vertical
			// sizes are never stretched.
			this.fontStretch = fontStretch;
		}

		/// <summary>
		/// Measures the width of the text and returns the result in pixels.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <returns>The width of the text in pixels.</returns>
		public float MeasureTextWidth(string text)
		{
			if (this.typefaceKerningInfo == null)
			{
				throw new InvalidOperationException("The typeface is not set.");
			}

			// Reset the measurement info.
			float width = 0f;

			// Sum all the character widths, as returned by ForEachChar.
			this.ForEachChar(text, (c, w) => width += w);

			return width;
		}

		public void ForEachChar(string text, Action<char, float> charAction)
		{
			// Null text throws NullReferenceException; empty text makes no callbacks.
			for (int i = 0; i < text.Length; i++)
			{
				// Each width is multiplied by fontStretch at the end: 10 px at stretch 0.9 reports
				// 9 px.
				float glyphWidth;

				char currentGlyph = text[i];

				// In the case of space, take the glyph width only and don't consider kerning at all.
				if (currentGlyph == ' ')
				{
					// A space is never kerned, but it still gets letter spacing.
					glyphWidth = this.GetGlyphWidth(currentGlyph) + this.letterSpacingInPixels;
				}

				// In the case of last character, just measure the glyph width.
				else if (i == text.Length - 1)
				{
					// The last character gets neither kerning nor letter spacing. So "AB" is
					// kerned(A,B) + spacing + width(B).
					glyphWidth = this.GetGlyphWidth(currentGlyph);
				}

				// In other cases, get a couple of glyphs and take kerning in consideration.
				else
				{
					// Get the next glyph.
					char nextGlyph = text[i + 1];

					// But if the next glyph is a space, get the glyph after that one.
					if (nextGlyph == ' ')
					{
						// Kerning skips one space: in "A B" the A is kerned against B.
						if (i + 2 < text.Length)
						{
							char glyphAfterThat = text[i + 2];
							if (glyphAfterThat != ' ')
							{
								glyphWidth = this.GetGlyphKernedWidth(currentGlyph, glyphAfterThat) + this.letterSpacingInPixels;
							}
							else
							{
								// With two spaces in a row there is no pair to kern.
								glyphWidth = this.GetGlyphWidth(currentGlyph) + this.letterSpacingInPixels;
							}
						}
						else
						{
							glyphWidth = this.GetGlyphWidth(currentGlyph) + this.letterSpacingInPixels;
						}
					}
					else
					{
						// Get the kerned width.
						glyphWidth = this.GetGlyphKernedWidth(currentGlyph, nextGlyph) + this.letterSpacingInPixels;
					}
				}

				// Remember the glyph width.
				charAction(text[i], glyphWidth * this.fontStretch);
			}
		}

		public float[] MeasureTextCharWidths(string text)
		{
			if (this.typefaceKerningInfo == null)
			{
				throw new InvalidOperationException("The typeface is not set.");
			}

			// Measure the whole string.
			float[] widths = new float[text.Length];

			int i = 0;
			// ForEachChar calls back once per character, in order, so the array fills exactly.
			this.ForEachChar(text, delegate(char c, float w) { widths[i++] = w; });

			return widths;
		}

		#region IDisposable Members

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		/// <summary>
		/// Dispose method.
		/// </summary>
		/// <param name="disposing">True if called from Dispose()</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					this.DisposeOfMeasuringFont();
					this.DisposeOfMeasuringBitmap();
				}

				this.disposed = true;
			}
		}

		/// <summary>
		/// Gets the ratio by which the nominal (unparameterizable) widths of the glyphs are to be multiplied to get the ratios for the current face size.
		/// </summary>
		/// <returns>The typeface size ratio.</returns>
		private float TypefaceSizeRatio
		{
			get
			{
				// At size 12 the ratio is 0.12, so a nominal width of 60 becomes 7.2 px.
				return this.typefaceSize / FastGdiTextMeasurer.NominalTypefaceSize;
			}
		}

		private void CreateMeasuringBitmapIfNecessary()
		{
			if (this.measuringBitmap == null)
			{
				// The bitmap is never drawn on; it only provides a Graphics for MeasureString.
				this.measuringBitmap = new Bitmap(300, 100);
				this.measuringGraphics = Graphics.FromImage(this.measuringBitmap);
			}
		}

		private void CreateMeasuringFontIfNecessary()
		{
			if (this.measuringFont == null)
			{
				// Pixel units keep the cached nominal values independent of screen DPI.
				this.measuringFont = new Font(this.typefaceKerningInfo.Family, FastGdiTextMeasurer.NominalTypefaceSize, this.typefaceKerningInfo.Style, GraphicsUnit.Pixel);
			}
		}

		private void DisposeOfMeasuringBitmap()
		{
			if (this.measuringGraphics != null)
			{
				this.measuringGraphics.Dispose();
				this.measuringGraphics = null;
			}

			if (this.measuringBitmap != null)
			{
				this.measuringBitmap.Dispose();
				this.measuringBitmap = null;
			}
		}

		private void DisposeOfMeasuringFont()
		{
			if (this.measuringFont != null)
			{
				this.measuringFont.Dispose();
				this.measuringFont = null;
			}
		}

		/// <summary>
		/// Returns the width of the specified kerning pair at the current face size.
		/// </summary>
		/// <param name="glyph">Glyph whose width is to be returned.</param>
		/// <param name="nextGlyph">Following glyph.</param>
		/// <returns>The width of the kerning pair at the current face size.</returns>
		private float GetGlyphKernedWidth(char glyph, char nextGlyph)
		{
			if (glyph == ' ')
			{
				// Spaces are handled with plain widths in ForEachChar and must never reach the
				// pair cache.
				throw new InvalidOperationException();
			}

			// See if the normalized width is already in the dictionary.
			float? kernedWidth = this.typefaceKerningInfo.GetGlyphKernedWidth(glyph, nextGlyph);

			// If it is not, measure it.
			if (!kernedWidth.HasValue)
			{
				// Measure the width.
				kernedWidth = this.MeasureGlyphKernedWidth(glyph, nextGlyph);

				// Remember the width.
				this.typefaceKerningInfo.SetGlyphKernedWidth(glyph, nextGlyph, kernedWidth.Value);
			}

			// Return the width.
			return kernedWidth.Value * this.TypefaceSizeRatio;
		}

		/// <summary>
		/// Returns the width of the specified glyph at the nominal typeface size.
		/// </summary>
		/// <param name="glyph">Glyph whose width is to be returned.</param>
		/// <returns>The width of the glyph at the nominal typeface size.</returns>
		private float GetGlyphNormalizedWidth(char glyph)
		{
			// See if the normalized width is already in the dictionary.
			float? width = this.typefaceKerningInfo.GetGlyphWidth(glyph);

			// If it is not, measure it.
			if (!width.HasValue)
			{
				// Measure the width.
				width = this.MeasureGlyphWidth(glyph);

				// Remember the width.
				this.typefaceKerningInfo.SetGlyphWidth(glyph, width.Value);
			}

			// Return the width.
			return width.Value;
		}

		/// <summary>
		/// Measures the width of the specified glyph at the current face size.
		/// </summary>
		/// <param name="glyph">Glyph whose width is to be returned.</param>
		/// <returns>The width of the glyph at the current face size.</returns>
		private float GetGlyphWidth(char glyph)
		{
			// Get the width, depending on the typeface size.
			return this.GetGlyphNormalizedWidth(glyph) * this.TypefaceSizeRatio;
		}

		private void GetFontVerticalSizes()
		{
			// See if the normalized typeface line height is in the dictionary already.
			float? lineHeight = this.typefaceKerningInfo.GetTypefaceLineHeight();

			// If it is not, measure it.
			if (!lineHeight.HasValue)
			{
				// This stores both height and line height, so checking line height alone is
				// enough.
				this.MeasureFontVerticalSizes();
			}

			// Get the ratio depending on the typeface size.
			this.typefaceHeight = this.typefaceKerningInfo.GetTypefaceHeight() * this.TypefaceSizeRatio;

			// Get the ratio depending on the typeface size.
			this.typefaceLineHeight = this.typefaceKerningInfo.GetTypefaceLineHeight() * this.TypefaceSizeRatio;
		}

		private void MeasureFontVerticalSizes()
		{
			// Make sure the measuring objects are available.
			this.CreateMeasuringBitmapIfNecessary();
			this.CreateMeasuringFontIfNecessary();

			if (this.measuringFont == null)
			{
				throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Font '{0}' == null", this.typefaceKerningInfo.Family));
			}

			// Measure the height of one and two lines of text.
			SizeF size1 = this.measuringGraphics.MeasureString("MTjgy|", this.measuringFont, int.MaxValue, this.measuringStringFormat);
			// The sample combines tall and descending glyphs, so one line gives the full glyph
			// height. Two lines minus one gives the line advance without padding that is counted
			// once: 120 and 235 give a line height of 115.
			float height1 = size1.Height;
			SizeF size2 = this.measuringGraphics.MeasureString("MTjgy|\nMTjgy|", this.measuringFont, int.MaxValue, this.measuringStringFormat);
			float height2 = size2.Height;

			// Set the line height.
			this.typefaceKerningInfo.SetTypefaceLineHeight(height2 - height1);
			this.typefaceKerningInfo.SetTypefaceHeight(height1);
		}

		/// <summary>
		/// Measures the width of the specified glyph at the nominal typeface size.
		/// </summary>
		/// <param name="glyph">Glyph to be measured.</param>
		/// <returns>The width of the glyph at the nominal typeface size.</returns>
		private float MeasureGlyphWidth(char glyph)
		{
			// The lock is reentrant, so the recursive call for a space and the calls from
			// MeasureGlyphKernedWidth do not deadlock.
			lock (this)
			{
				// Make sure the measuring objects are available.
				this.CreateMeasuringBitmapIfNecessary();
				this.CreateMeasuringFontIfNecessary();

				// Measure the width of the glyph.
				SizeF size = this.measuringGraphics.MeasureString(glyph.ToString(), this.measuringFont, int.MaxValue, this.measuringStringFormat);

				// If a space returnes the width of zero, get the width of a colon.
				if (glyph == ' ' && MathExt.IsZero(size.Width))
				{
					// Typographic format does not count trailing spaces, so a lone space can
					// measure zero. A colon's width stands in for it.
					return this.MeasureGlyphWidth(':');
				}

				// Return the width.
				return size.Width;
			}
		}

		/// <summary>
		/// Measures the width of the specified kerning pair at the nominal typeface size.
		/// </summary>
		/// <param name="glyph">Glyph whose kerned width is to be measured.</param>
		/// <param name="nextGlyph">Following glyph.</param>
		/// <returns>The kerned width of the glyph at the nominal typeface size.</returns>
		private float? MeasureGlyphKernedWidth(char glyph, char nextGlyph)
		{
			string text = new string(new char[] { glyph, nextGlyph });

			// Measure the width of the glyph pair.
			float glyphWidth;
			float glyphWidthSum;
			SizeF textSize;
			lock (this)
			{
				// Make sure the measuring objects are available.
				this.CreateMeasuringBitmapIfNecessary();
				this.CreateMeasuringFontIfNecessary();

				// Get the widths of the constituents.
				glyphWidth = this.GetGlyphNormalizedWidth(glyph);
				// May itself measure and cache a single glyph under the same lock.
				float nextGlyphWidth = this.GetGlyphNormalizedWidth(nextGlyph);
				glyphWidthSum = glyphWidth + nextGlyphWidth;

				textSize = this.measuringGraphics.MeasureString(text, this.measuringFont, int.MaxValue, this.measuringStringFormat);
			}
			// The result equals the pair width minus the second glyph's width, so the kerning is
			// credited to the first glyph. For A 60, V 62 and "AV" 114, it gives 60 - (122 - 114)
			// = 52.
			float compoundWidth = textSize.Width;

			// Return the kerned width.
			return glyphWidth - (glyphWidthSum - compoundWidth);
		}
	}
}
