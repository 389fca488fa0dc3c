using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valtenor.Geometry.Contours;

namespace Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling
{
	/// <summary>
	/// Labels contour lines with their elevations. Each contour (cropped to the view) is sampled
	/// along its length; in every stretch of LabelCoverageRange the straightest sample is chosen,
	/// as long as the line is straight enough there and no label of the same elevation lies
	/// closer than MinimumSameLabelDistance. A seeded random start staggers the stretches so
	/// labels of neighbouring contours do not line up. Elevations are labelled in parallel.
	/// </summary>
	public class Brirera1ContoursLabelingAlgorithm : IContoursLabelingAlgorithm
	{
		/// <summary>
		/// Straightness values above this are too curved for a label (see ContourLineProjected).
		/// </summary>
		private const float MaxStraightness = 0.15f;

		/// <summary>
		/// Extra room around the label text, as a share of the label width.
		/// </summary>
		private const float LabelBufferRatio = 0.2f;

		public void LabelContours(IContoursSet contours, ContoursLabels labels, ContoursLabelingParameters parameters)
		{
			if (contours == null)
				throw new ArgumentNullException("contours");
			if (labels == null)
				throw new ArgumentNullException("labels");
			if (parameters == null)
				throw new ArgumentNullException("parameters");
			if (parameters.ContoursLabelMeasurer == null)
				throw new ArgumentException("The parameters have no label measurer.", "parameters");

			parameters.ContoursLabelMeasurer.Initialize(parameters);

			List<IContoursForElevation> elevations = contours
				.EnumerateElevations(elevation => IsLabelledElevation(elevation, parameters.ElevationInterval))
				.Where(e => !e.IsEmpty)
				.ToList();
			// The measurer may not be thread-safe, so widths are measured up front.
			Dictionary<double, float> labelWidths = elevations.ToDictionary(
				e => e.Elevation, e => parameters.ContoursLabelMeasurer.CalculateLabelWidth(e.Elevation));

			ParallelOptions options = new ParallelOptions();
			options.MaxDegreeOfParallelism = parameters.MaxDegreeOfParallelism > 0 ? parameters.MaxDegreeOfParallelism : -1;
			Parallel.ForEach(elevations, options,
				elevation => LabelElevation(elevation, labelWidths[elevation.Elevation], labels, parameters));
		}

		private static bool IsLabelledElevation(double elevation, double interval)
		{
			if (interval <= 0)
				return true;
			double ratio = elevation / interval;
			return Math.Abs(ratio - Math.Round(ratio)) < 1e-6;
		}

		private static void LabelElevation(IContoursForElevation elevation, float labelWidth, ContoursLabels labels, ContoursLabelingParameters parameters)
		{
			// Each elevation gets its own generator, so the result does not depend on thread order.
			Random random = new Random(parameters.RandomSeed ^ elevation.Elevation.GetHashCode());
			List<IPointF2> placedLocations = new List<IPointF2>();
			float labelBuffer = labelWidth * LabelBufferRatio;
			float minSameDistance2 = (float)parameters.MinimumSameLabelDistance * parameters.MinimumSameLabelDistance;

			foreach (IContourLine line in elevation.EnumerateLines())
			{
				IContourLineProjected projectedLine = line as IContourLineProjected;
				if (projectedLine == null)
					continue;

				IEnumerable<IContourLineProjected> parts = parameters.ViewBounds != null
					? projectedLine.Crop(parameters.ViewBounds)
					: new[] { projectedLine };

				foreach (IContourLineProjected part in parts)
				{
					LabelsOnAContour labelsOnAContour = LabelContourPart(
						part, labelWidth, labelBuffer, parameters, random, placedLocations, minSameDistance2);
					if (labelsOnAContour != null)
						labels.AddLabels(labelsOnAContour);
				}
			}
		}

		private static LabelsOnAContour LabelContourPart(
			IContourLineProjected part,
			float labelWidth,
			float labelBuffer,
			ContoursLabelingParameters parameters,
			Random random,
			List<IPointF2> placedLocations,
			float minSameDistance2)
		{
			// The label needs the line to be longer than itself.
			if (part.PointsF.PointsCount < 2 || part.Length <= labelWidth + labelBuffer)
				return null;

			part.AnalyzeLabelPositions(labelWidth, labelBuffer);
			int total = part.TotalLabelPositions;
			if (total < 3)
				return null;

			float positionsPerUnit = total / part.Length;
			// Open lines have no room for the label within half its span from either end.
			int margin = part.IsClosed ? 0 : (int)Math.Ceiling((labelWidth + labelBuffer) / 2 * positionsPerUnit);
			int first = margin;
			int last = total - 1 - margin;
			if (last < first)
				return null;

			int stretch = Math.Max(1, (int)(parameters.LabelCoverageRange * positionsPerUnit));
			int start = first + random.Next(Math.Min(stretch, last - first + 1));
			// The first stretch reaches back to the start of the line.
			int stretchStart = first;
			int stretchEnd = Math.Min(last, start + stretch / 2);

			LabelsOnAContour result = new LabelsOnAContour();
			while (stretchStart <= last)
			{
				int best = -1;
				float bestStraightness = float.MaxValue;
				for (int i = stretchStart; i <= stretchEnd; i++)
				{
					float straightness = part.GetStraightnessForLabelPoint(i);
					if (straightness <= MaxStraightness && straightness < bestStraightness
						&& IsInView(part.GetPointAt(i), parameters.ViewBounds))
					{
						bestStraightness = straightness;
						best = i;
					}
				}

				if (best >= 0)
				{
					IPointF2 location = part.GetPointAt(best);
					result.AddCheckedPoint(location);
					if (!IsTooCloseToSameLabel(location, placedLocations, minSameDistance2))
					{
						ContourLabel label = new ContourLabel(part, labelWidth, best);
						label.Location = location;
						label.Angle = part.GetTangentAngleAt(best);
						label.Straightness = bestStraightness;
						label.PlacementValue = bestStraightness;
						result.AddLabel(label);
						placedLocations.Add(location);
					}
				}

				stretchStart = stretchEnd + 1;
				stretchEnd = Math.Min(last, stretchStart + stretch - 1);
			}

			return result;
		}

		/// <summary>
		/// A cropped part reaches one point beyond the view at each end; labels stay within it.
		/// </summary>
		private static bool IsInView(IPointF2 point, Bounds2 viewBounds)
		{
			return viewBounds == null || viewBounds.IsInside(point.X, point.Y);
		}

		private static bool IsTooCloseToSameLabel(IPointF2 location, List<IPointF2> placedLocations, float minSameDistance2)
		{
			foreach (IPointF2 placed in placedLocations)
			{
				if (placed.Distance2To(location) < minSameDistance2)
					return true;
			}
			return false;
		}
	}
}
