using System;

namespace Valtenor.Geometry.Algorithms.Polylines.Analysis {
	/// <summary>
	/// Places as many elements (symbols) of the given size and spacing as fit along a polyline,
	/// centred on its length. StartingOffset is the distance of the first element's centre from
	/// the start; the next centres follow every size + spacing.
	/// </summary>
	public class PolylineElementsPlacement {
		private readonly int elementsCount;
		private readonly float startingOffset;

		public PolylineElementsPlacement(IPolylineAnalysis polylineAnalysis, float elementSize, float elementSpacing) {
			if (polylineAnalysis == null)
				throw new ArgumentNullException("polylineAnalysis");
			if (elementSize + elementSpacing <= 0)
				throw new ArgumentOutOfRangeException("elementSize");

			float length = polylineAnalysis.PolylineLength;
			// n elements take n * size + (n - 1) * spacing.
			elementsCount = Math.Max(0, (int)Math.Floor((length + elementSpacing) / (elementSize + elementSpacing)));
			float occupied = elementsCount > 0 ? elementsCount * elementSize + (elementsCount - 1) * elementSpacing : 0;
			startingOffset = (length - occupied) / 2 + elementSize / 2;
		}

		public int ElementsCount {
			get { return elementsCount; }
		}

		public float StartingOffset {
			get { return startingOffset; }
		}
	}
}
