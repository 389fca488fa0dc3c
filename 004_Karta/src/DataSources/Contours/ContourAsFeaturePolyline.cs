/*
 * Wraps one contour line from a contours set so that feature code can treat it as a tagged
 * polyline at a fixed elevation. The constructor records the elevation both as a field and as a
 * tag. Points are taken from the contour line on first access, and Bounds is then computed from
 * those points, so neither is read until something asks for it.
 */
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Misc;
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;
using Valtenor.GpsLibrary.Gpx;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Grids;
using Valtenor.MapProjections;

namespace Karta.DataSources.Contours
{
	/// <summary>
	/// Adapt an isohypse as a feature-based polyline.
	/// </summary>
	public class ContourAsFeaturePolyline : Tags, IFeaturePolylineElement
	{
		public ContourAsFeaturePolyline(double elevation, IContourLine contourLine)
		{
			this.contourLine = contourLine;
			this.elevation = elevation;
			// The elevation is also stored as a tag under ElevationTagName, so tag-based
			// conditions can see it as well as the Elevation property.
			AddTag(ElevationTagName, elevation);
		}

		public FeatureElementInfo ElementInfo
		{
			get { return new FeatureElementInfo("contour", this); }
		}

		public double Elevation
		{
			get { return elevation; }
		}

		public IPointD2List Points
		{
			get
			{
				// The first access stores the contour line's own point list reference rather than
				// building a new list, and later accesses return that same reference.
				if (points == null)
				{
					ConstructPointsList();
				}
				return points;
			}
		}


		public Bounds2 Bounds
		{
			get
			{
				// Bounds is computed from Points once, which may trigger the lazy point fetch, and
				// is then cached for the lifetime of the wrapper.
				if (bounds == null)
				{
					bounds = new Bounds2(Points);
				}
				return bounds;
			}
		}

		public double Length { get { return 0.0; } }

		public const string ElevationTagName = "elevation";

		private Bounds2 bounds;
		private readonly IContourLine contourLine;
		private double elevation;
		private IPointD2List points;

		private void ConstructPointsList()
		{
			points = contourLine.Points;
		}
	}
}
