/*
 * Caches measured metrics for one typeface: normalized glyph widths, kerned widths of glyph pairs,
 * height and line height. Each getter returns null until the matching setter has stored a value.
 * The dictionary reads and all setters lock the instance, so measurements can be filled in and
 * read from several threads.
 */
using System.Collections.Generic;
using System.Drawing;

using Wintellect.PowerCollections;

namespace Karta.Painting.Gdi {
	public class TypefaceKerningInfo : ITypefaceKerningInfo {
		public TypefaceKerningInfo(string family, FontStyle style) {
			this.family = family;
			this.style = style;
		}

		public string Family {
			get { return family; }
		}

		public FontStyle Style {
			get { return style; }
		}

		public float? GetGlyphWidth(char glyph) {
			lock (this) {
				if (glyphWidths.ContainsKey(glyph)) {
					return glyphWidths[glyph];
				}
			}
			return null;
		}

		/// <summary>
		/// The key is the ordered pair, so (A, V) and (V, A) are stored and looked up separately.
		/// </summary>
		public float? GetGlyphKernedWidth(char glyph, char nextGlyph) {
			var pair = new Pair<char, char>(glyph, nextGlyph);
			lock (this) {
				if (glyphPairKerning.ContainsKey(pair)) {
					return glyphPairKerning[pair];
				}
			}
			return null;
		}

		public float? GetTypefaceHeight() {
			return height;
		}

		public float? GetTypefaceLineHeight() {
			return lineHeight;
		}

		public void SetGlyphWidth(char glyph, float normalizedWidth) {
			lock (this) {
				glyphWidths[glyph] = normalizedWidth;
			}
		}

		public void SetGlyphKernedWidth(char glyph, char nextGlyph, float normalizedWidth) {
			var pair = new Pair<char, char>(glyph, nextGlyph);
			lock (this) {
				glyphPairKerning[pair] = normalizedWidth;
			}
		}

		public void SetTypefaceHeight(float height) {
			lock (this) {
				this.height = height;
			}
		}

		public void SetTypefaceLineHeight(float lineHeight) {
			lock (this) {
				this.lineHeight = lineHeight;
			}
		}

		private readonly string family;
		private readonly FontStyle style;

		/// <summary>
		/// These fields are nullable so that a metric not yet measured reads as null rather than
		/// zero.
		/// </summary>
		private float? height;
		private float? lineHeight;
		private Dictionary<char, float> glyphWidths = new Dictionary<char, float>();
		private Dictionary<Pair<char, char>, float> glyphPairKerning = new Dictionary<Pair<char, char>, float>();
	}
}
