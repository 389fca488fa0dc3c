using System;
using System.Globalization;

namespace Valtenor.Geometry
{
	/// <summary>
	/// A color held as a 32-bit ARGB value (alpha in the highest byte), as the painters and style
	/// properties store colors.
	/// </summary>
	[Serializable]
	public struct GisColor : IEquatable<GisColor>
	{
		private readonly int argb;

		public GisColor(int argb)
		{
			this.argb = argb;
		}

		/// <summary>
		/// Each component is 0-255; higher bits are dropped.
		/// </summary>
		public GisColor(int alpha, int red, int green, int blue)
		{
			argb = ((alpha & 0xFF) << 24) | ((red & 0xFF) << 16) | ((green & 0xFF) << 8) | (blue & 0xFF);
		}

		/// <summary>
		/// An opaque color from an RGB value (0xRRGGBB); any alpha bits given are replaced.
		/// </summary>
		public static GisColor FromRgb(int rgb)
		{
			return new GisColor(unchecked((int)0xFF000000) | (rgb & 0xFFFFFF));
		}

		public int Argb
		{
			get { return argb; }
		}

		/// <summary>
		/// The color without its alpha: 0xRRGGBB.
		/// </summary>
		public int Rgb
		{
			get { return argb & 0xFFFFFF; }
		}

		public int A
		{
			get { return (argb >> 24) & 0xFF; }
		}

		public int R
		{
			get { return (argb >> 16) & 0xFF; }
		}

		public int G
		{
			get { return (argb >> 8) & 0xFF; }
		}

		public int B
		{
			get { return argb & 0xFF; }
		}

		/// <summary>
		/// The color as "#rrggbb" (lower-case hexadecimal), without alpha.
		/// </summary>
		public string ToRgbString()
		{
			return string.Format(CultureInfo.InvariantCulture, "#{0:x6}", Rgb);
		}

		/// <summary>
		/// Mixes two ARGB colors component by component (alpha included): fraction 0 gives the
		/// first color, 1 the second and 0.5 the average.
		/// </summary>
		public static int MixColors(int argb1, int argb2, double fraction)
		{
			GisColor c1 = new GisColor(argb1);
			GisColor c2 = new GisColor(argb2);
			return new GisColor(
				Mix(c1.A, c2.A, fraction),
				Mix(c1.R, c2.R, fraction),
				Mix(c1.G, c2.G, fraction),
				Mix(c1.B, c2.B, fraction)).Argb;
		}

		private static int Mix(int component1, int component2, double fraction)
		{
			int value = (int)Math.Round(component1 + (component2 - component1) * fraction);
			return Math.Max(0, Math.Min(255, value));
		}

		public bool Equals(GisColor other)
		{
			return argb == other.argb;
		}

		public override bool Equals(object obj)
		{
			return obj is GisColor && Equals((GisColor)obj);
		}

		public override int GetHashCode()
		{
			return argb;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "#{0:x8}", argb);
		}
	}
}
