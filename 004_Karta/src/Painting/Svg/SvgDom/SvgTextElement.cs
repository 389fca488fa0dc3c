/*
 * Represents an SVG text element as its characters plus per-glyph lists of x, y, dx and dy
 * positions and rotations. AddGlyph appends a character and, in its longer forms, an x or an x and
 * a y. Glyphs and positions match by index only while every glyph is added the same way. CloneDeep
 * copies the base fields first and then copies the lists and the text. Bounds are not supported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Valtenor.Common;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgTextElement : SvgStylableTransformableElementBase, ISvgTextElement
	{
		private List<SvgLength> x = new List<SvgLength>();
		private List<SvgLength> y = new List<SvgLength>();
		private List<SvgLength> dx = new List<SvgLength>();
		private List<SvgLength> dy = new List<SvgLength>();
		private List<float> rotate = new List<float>();
		private StringBuilder text = new StringBuilder();

		#region ISvgTextElement Members

		public string Text
		{
			get { return text.ToString(); }
		}

		public IList<SvgLength> X
		{
			get { return x; }
		}

		public IList<SvgLength> Y
		{
			get { return y; }
		}

		public IList<SvgLength> DX
		{
			get { return dx; }
		}

		public IList<SvgLength> DY
		{
			get { return dy; }
		}

		public IList<float> Rotate
		{
			get { return rotate; }
		}

		public void AddGlyph(char glyph)
		{
			text.Append(glyph);
		}

		public void AddGlyph(char glyph, double glyphX)
		{
			text.Append(glyph);
			// For example, AddGlyph('a') followed by AddGlyph('b', 3) gives the text "ab" but only
			// one x entry, which sits at index 0.
			x.Add(new SvgLength(glyphX));
		}

		public void AddGlyph(char glyph, double glyphX, double glyphY)
		{
			text.Append(glyph);
			x.Add(new SvgLength(glyphX));
			y.Add(new SvgLength(glyphY));
		}

		#endregion

		public SvgTextElement()
		{
		}

		public SvgTextElement(string text)
		{
			// Text passed here gets no position entries.
			this.text = new StringBuilder(text);
		}

		#region IDeepCloneable Members

		public new object CloneDeep()
		{
			SvgTextElement clone = new SvgTextElement();
			CopyToClone(clone);

			clone.x = x.CloneDeep();
			clone.y = y.CloneDeep();
			clone.dx = dx.CloneDeep();
			clone.dy = dy.CloneDeep();
			// Rotations are plain floats, so copying the values is enough.
			clone.rotate.AddRange(rotate);
			// A new builder means a later AddGlyph on either copy does not change the other.
			clone.text = new StringBuilder(text.ToString());

			return clone;
		}

		#endregion

	    public override Valtenor.Geometry.Bounds2 CalculateBounds()
	    {
	        // Always throws, so code that computes bounds over elements must not reach a text
	        // element.
	        throw new NotSupportedException();
	    }
	}
}
