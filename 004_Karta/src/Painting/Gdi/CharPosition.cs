/*
 * Holds where one character sits on its text baseline and the angle it is drawn at.
 */
using Valtenor.Geometry;

namespace Karta.Painting.Gdi {
	public class CharPosition {
		public Point2<int> BaselinePosition { get; set; }
		public float Angle { get; set; }
	}
}
