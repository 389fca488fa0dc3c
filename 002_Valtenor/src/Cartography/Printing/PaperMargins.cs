/*
 * Holds four float paper margins and round-trips them through the invariant-culture text form
 * "left,top,right,bottom". The string constructor and both Parse overloads read that form, while
 * SerializeToString and ToString write it. The decimal point is therefore always '.', whatever the
 * current culture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Valtenor.Common;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;
using Valtenor.Geometry;

namespace Valtenor.Cartography.Printing
{
  public class PaperMargins : ISelfDescribingType
  {
    public PaperMargins() { }

    public PaperMargins(float left, float top, float right, float bottom)
    {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
    }

    public PaperMargins(string value)
    {
      Parse(value);
    }

    /// <summary>
    /// MinX becomes Left, MinY becomes Top, MaxX becomes Right and MaxY becomes Bottom, each cast
    /// to float.
    /// </summary>
    public PaperMargins(Bounds2 margins)
      : this((float)margins.MinX, (float)margins.MinY, (float)margins.MaxX, (float)margins.MaxY)
    {
    }


    public float Left { get; set; }

    public float Top { get; set; }

    public float Right { get; set; }

    public float Bottom { get; set; }


		[Browsable(false)]
		public string TypeHumanName
		{
			get { return "paper margins"; }
		}


		public void Parse(string value)
		{
			this.Parse(value, new ParsingContext());
		}

		public void Parse(string value, ParsingContext parsingContext)
		{
			// Items are read strictly in order: "10,5.5,10,5.5" gives Left 10 and Top 5.5. Items
			// past the fourth are ignored. Fewer than four items throw after the earlier fields
			// have already been set.
			var items = value.Split(',');
      int i = 0;
      Left = float.Parse(items[i++], CultureInfo.InvariantCulture);
      Top = float.Parse(items[i++], CultureInfo.InvariantCulture);
      Right = float.Parse(items[i++], CultureInfo.InvariantCulture);
      Bottom = float.Parse(items[i++], CultureInfo.InvariantCulture);
    }

    public string SerializeToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Left, Top, Right, Bottom);
    }

    public override string ToString()
		{
			return this.SerializeToString();
		}

    public PaperMargins Clone()
    {
      return new PaperMargins { Bottom = this.Bottom, Left = this.Left, Right = this.Right, Top = this.Top};
    }
	}
}
