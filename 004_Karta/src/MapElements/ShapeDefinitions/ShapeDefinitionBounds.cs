using System;
using Valtenor.Geometry;

namespace Karta.MapElements.ShapeDefinitions
{
	/// <summary>
	/// Bounds of a whole shape definition in shape units, which also tell how far the shape
	/// reaches from its origin, so shields can scale custom shapes to a unit size.
	/// </summary>
	public class ShapeDefinitionBounds : Bounds2
	{
		/// <summary>
		/// Creates bounds that are not set; they grow as command bounds are added.
		/// </summary>
		public ShapeDefinitionBounds()
		{
		}

		/// <summary>
		/// Largest absolute x or y of the bounds, e.g. (-7,3)-(2,5) gives 7; 0 when not set.
		/// </summary>
		public double MaxCoordinate
		{
			get
			{
				if (!IsSet)
				{
					return 0;
				}

				return Math.Max(
					Math.Max(Math.Abs(MinX), Math.Abs(MaxX)),
					Math.Max(Math.Abs(MinY), Math.Abs(MaxY)));
			}
		}
	}
}
