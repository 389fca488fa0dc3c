using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgEllipseElement : SvgStylableTransformableElementBase, ISvgEllipseElement
	{
		#region ISvgEllipseElement Members

		public SvgLength CX
		{
			get;
			set;
		}

		public SvgLength CY
		{
			get;
			set;
		}

		public SvgLength RX
		{
			get;
			set;
		}

		public SvgLength RY
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// The box around the ellipse, before any transform; all four lengths must be set.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return new Bounds2(CX.Value - RX.Value, CY.Value - RY.Value, CX.Value + RX.Value, CY.Value + RY.Value);
		}
	}
}
