using Valtenor.Cartography;

namespace Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling
{
	/// <summary>
	/// Settings of a contour labelling run. Distances are in view units.
	/// </summary>
	public class ContoursLabelingParameters
	{
		private double elevationInterval = 1.0;
		private int labelCoverageRange = 600;
		private int minimumSameLabelDistance = 600;
		private int maxDegreeOfParallelism = 1;

		/// <summary>
		/// The style the labels are painted with; the label measurer reads the typeface from it.
		/// </summary>
		public PaintStyling LabelStyle { get; set; }

		/// <summary>
		/// Only contours whose elevation is a multiple of this interval are labelled (1 labels
		/// every contour of whole metres).
		/// </summary>
		public double ElevationInterval
		{
			get { return elevationInterval; }
			set { elevationInterval = value; }
		}

		public IContoursLabelMeasurer ContoursLabelMeasurer { get; set; }

		/// <summary>
		/// A fixed seed keeps the placement the same from one run to the next.
		/// </summary>
		public int RandomSeed { get; set; }

		/// <summary>
		/// The length of contour line one label serves: a line gets at most one label per this
		/// length.
		/// </summary>
		public int LabelCoverageRange
		{
			get { return labelCoverageRange; }
			set { labelCoverageRange = value; }
		}

		/// <summary>
		/// The minimal distance between two labels of the same elevation.
		/// </summary>
		public int MinimumSameLabelDistance
		{
			get { return minimumSameLabelDistance; }
			set { minimumSameLabelDistance = value; }
		}

		/// <summary>
		/// How many elevations may be labelled at the same time; zero or less means no limit.
		/// </summary>
		public int MaxDegreeOfParallelism
		{
			get { return maxDegreeOfParallelism; }
			set { maxDegreeOfParallelism = value; }
		}

		/// <summary>
		/// Only the parts of contours within these bounds are labelled; null labels everything.
		/// </summary>
		public Bounds2 ViewBounds { get; set; }
	}
}
