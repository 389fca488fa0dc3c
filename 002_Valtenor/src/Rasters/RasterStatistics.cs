/*
 * Accumulates a value range and a missing-points flag across rasters; Merge widens the range to
 * cover both instances and ORs the flags.
 */
using System;
using System.Linq;

namespace Valtenor.Rasters
{
	public class RasterStatistics
	{
		/// <summary>
		/// Starting at the extreme opposite values lets the first Merge take the other side's
		/// range; an instance that was never set or merged has MinValue greater than MaxValue.
		/// </summary>
		double minValue = double.MaxValue;
		double maxValue = double.MinValue;
		private bool hasMissingPoints;

		public void Merge(RasterStatistics statistics)
		{
			minValue = Math.Min(minValue, statistics.minValue);
			maxValue = Math.Max(maxValue, statistics.MaxValue);
			hasMissingPoints = hasMissingPoints || statistics.hasMissingPoints;
		}
		
		public double MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		public double MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		public bool HasMissingPoints
		{
			get { return hasMissingPoints; }
			set { hasMissingPoints = value; }
		}
	
	}
}
