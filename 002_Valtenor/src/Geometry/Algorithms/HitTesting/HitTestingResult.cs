/*
 * Collects the vertices hit by a test and the smallest squared distance to any polyline segment;
 * sorting the hit list puts the nearest vertex first.
 */
using System;
using System.Collections.Generic;

namespace Valtenor.Geometry.Algorithms.HitTesting {
	public class HitTestingResult {
		private readonly List<HitPoint> hitPoints = new List<HitPoint>();
		/// <summary>
		/// Starts at int.MaxValue so the first segment distance compared against it replaces it;
		/// the value stays there if no segment is tested.
		/// </summary>
		private float minSquareDistanceToPolyline = int.MaxValue;

		public IList<HitPoint> HitPoints {
			get { return hitPoints; }
		}

		public float MinSquareDistanceToPolyline {
			get { return minSquareDistanceToPolyline; }
			set { minSquareDistanceToPolyline = value; }
		}

		public void SortHitPointsByDistance() {
			hitPoints.Sort((a, b) => a.SquareDistance.CompareTo(b.SquareDistance));
		}
	}
}
