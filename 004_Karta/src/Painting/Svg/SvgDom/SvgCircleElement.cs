using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	public class SvgCircleElement : SvgStylableTransformableElementBase, ISvgCircleElement
	{
		#region ISvgCircleElement Members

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

		public SvgLength R
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// The square around the circle, before any transform; CX, CY and R must be set.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			return new Bounds2(CX.Value - R.Value, CY.Value - R.Value, CX.Value + R.Value, CY.Value + R.Value);
		}
	}
}
