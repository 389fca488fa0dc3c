/*
 * Keeps one contour polyline at a single elevation, samples it every 2 length units for label
 * placement, and crops it against a bounding box. AnalyzeLabelPositions must run before
 * GetPointAt, GetTangentAngleAt and GetStraightnessForLabelPoint, since it allocates and fills the
 * arrays they read. The polyline analysis is built on first use and cached. Closed contours wrap
 * sample indices and are scanned from a point outside the box; open contours are scanned front to
 * back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using log4net;

namespace Valtenor.Geometry.Contours
{
	public class ContourLineProjected : IContourLineProjected, IContourLine
	{
		private readonly double elevation;
		private IPointF2List points;
		private IPolylineAnalysis polylineAnalysis;
		private float[] angles;
		private float[] straightness;
		private PointF2[] pointsPoints;
		/// <summary>
		/// Number of distance intervals in this contour.
		/// Actual point can be at any distance position, which is specified
		/// in the 'labelBuffer'.
		/// </summary>
		private int totalLabelPositions;
		private readonly bool isClosed;
		private int pointResolution = 2;

		public ContourLineProjected(double elevation, IPointF2List points)
		{
			this.elevation = elevation;
			this.points = new PointF2Array(points);
			this.isClosed = this.points.IsClosed;
		}

		public double Elevation
		{
			get { return this.elevation; }
		}

		public IPointD2List Points
		{
			get { throw new NotSupportedException(); }
		}

		public Bounds2 Bounds
		{
			get { return new Bounds2(this.PointsF); }
		}

		public int TotalLabelPositions
		{
			get { return this.totalLabelPositions; }
		}

		public IPointF2List PointsF
		{
			get { return this.points; }
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public void AnalyzeLabelPositions(float labelLength, float labelBuffer)
		{
			this.pointResolution = 2;
			// The count is truncated: a length of 101 gives 50 samples, at distances 0, 2, ..., 98
			// from the start.
			this.totalLabelPositions = (int)(this.PolylineAnalysis.PolylineLength / this.pointResolution);
			this.angles = new float[this.totalLabelPositions];
			this.straightness = new float[this.totalLabelPositions];
			this.pointsPoints = new PointF2[this.totalLabelPositions];
			IPolylineWalker walker = this.PolylineAnalysis.CreateWalker();
			for (int i = 0; i < this.totalLabelPositions; i++)
			{
				this.angles[i] = walker.CurrentAngle;
				this.pointsPoints[i] = (PointF2)walker.CurrentPoint;
				try
				{
					walker.MoveBy(this.pointResolution);
				}
				catch (Exception)
				{
					log.ErrorFormat("contour error: len={0}, buff={1}, points={2}", labelLength, labelBuffer, this.points.ToCoordsListString());
					throw;
				}
			}

			float maximumLabelLength = labelLength + labelBuffer;
			// Half the span, in samples: labelLength 10 and labelBuffer 2 give 12 / 2 / 2 = 3, so
			// a chord joins samples i - 3 and i + 3.
			int ri = (int)Math.Round(maximumLabelLength / 2f / this.pointResolution, 0);
			if (this.IsClosed)
			{
				for (int i = 0; i < this.totalLabelPositions; i++)
				{
					float sp = PointF2Extensions.DistanceTo(this.GetPointAt(i - ri), this.GetPointAt(i + ri));
					// Relative excess of the span over the straight chord between its ends, near 0
					// where the contour is straight; a chord of 10 against a span of 12 gives 0.2.
					float s2 = (maximumLabelLength - sp) / sp;

					// Above 0.15 the value jumps to at least about 1e10 (0.15 gives 100000 *
					// 99999.95), far beyond any value kept as is.
					if (s2 > 0.15)
					{
						this.straightness[i] = 100000 * (117647f * s2 + 82352.9f);
					}
					else
					{
						this.straightness[i] = s2;
					}
				}
			}
			else
			{
				// Only samples with a full window on both sides are scored; the first and last ri
				// entries stay at 0.
				for (int i = ri; i < this.totalLabelPositions - ri; i++)
				{
					float sp = PointF2Extensions.DistanceTo(this.pointsPoints[i - ri], this.pointsPoints[i + ri]);
					float s2 = (maximumLabelLength - sp) / sp;

					if (s2 > 0.15)
					{
						this.straightness[i] = 100000 * (117647f * s2 + 82352.9f);
					}
					else
					{
						this.straightness[i] = s2;
					}
				}
			}
		}

		public IList<IContourLineProjected> Crop(Bounds2 cropBounds)
		{
			if (this.IsClosed)
			{
				return CropClosedContour(cropBounds);
            }

			return CropOpenContour(cropBounds);
		}

		public float GetStraightnessForLabelPoint(int pointIndex)
		{
			return this.straightness[pointIndex];
		}

		public float GetTangentAngleAt(int pointIndex)
		{
			return this.angles[pointIndex];
		}

		public IPointF2 GetPointAt(int pointIndex)
		{
			if (this.IsClosed)
			{
				if (pointIndex < 0)
				{
					// With 50 samples, -3 % 50 is -3 because the remainder keeps the dividend's
					// sign, so 50 is added to reach 47.
					pointIndex %= this.totalLabelPositions;
					if (pointIndex < 0)
					{
						pointIndex += this.totalLabelPositions;
					}

					return this.pointsPoints[pointIndex];
				}
				else if (pointIndex >= this.totalLabelPositions)
				{
					pointIndex %= this.totalLabelPositions;
					return this.pointsPoints[pointIndex];
				}
			}

			return this.pointsPoints[pointIndex];
		}

		public float Length
		{
			get { return this.PolylineAnalysis.PolylineLength; }
		}

		public bool IsClosed
		{
			get { return this.isClosed; }
		}

		public bool IsCropped { get; set; }

		protected IPolylineAnalysis PolylineAnalysis
		{
			get
			{
				if (this.polylineAnalysis == null)
				{
					this.polylineAnalysis = new PolylineAnalysis();
					this.polylineAnalysis.AnalyzePolyline(this.points);
				}

				return this.polylineAnalysis;
			}
		}

		private IList<IContourLineProjected> CropClosedContour(Bounds2 cropBounds)
		{
			List<IContourLineProjected> resultList = new List<IContourLineProjected>();

			// We will move in the array in negative direction (we might start at
			// nonzero index, since we want to handle wrap-around contours.
			int npoints = this.points.PointsCount;
			int startPos = 0;

			// Extend the starting and ending points to make room
			// for exact line intersections.
			bool wasLineCompletelySkipped = false;
			// Walk backwards from point 0, wrapping to the end, until a point outside the box is
			// found, or until the walk is back at 0 when every point is inside.
			do
			{
				float x, y;
				this.points.GetPoint(startPos, out x, out y);
				if (!cropBounds.IsInside(x, y))
				{
					break;
				}

				wasLineCompletelySkipped = true;
				startPos--;
				if (startPos < 0)
				{
					startPos += npoints;
				}
			} while (startPos != 0);

			// The contour itself is returned, with IsCropped left unchanged.
			if (startPos == 0 && wasLineCompletelySkipped)
			{
				// this line is completely within our cropped area,
				// so just return the same line without any chopping
				resultList.Add(this);
				return resultList;
			}
			else
			{
				// get ending position including the starting position
				// if we did not actually skip any lines
				int endingPos = 0;
				if (wasLineCompletelySkipped)
				{
					// Offset so that scan step 0 lands on startPos: npoints 10 and startPos 7 give
					// -3, the same point modulo 10. Without skipping, point 0 is already outside
					// and the offset stays 0.
					endingPos = startPos - npoints;
				}

				// iterate from starting position to ending position, and extract parts
				// that are within the crop selection
				bool isCropPart = false;
				int cropPartStartingPos = 0;
				// Step 0 is always an outside point. The extra step at i == npoints counts as
				// outside and closes a run still open, wrapping back to the start point.
				for (int i = 0; i <= npoints; i++)
				{
					bool inside = false;
					if (i != npoints)
					{
						float x;
						float y;
						this.points.GetPoint(MathExt.Normalize(i + endingPos, npoints), out x, out y);
						inside = cropBounds.IsInside(x, y);
					}

					// Step i - 1, the outside point before the run, starts the part so that it
					// reaches across the box edge; it is never negative.
					if (inside && !isCropPart)
					{
						// start of the part that is within the crop selection
						cropPartStartingPos = i - 1;
						isCropPart = true;
					}
					else if (!inside && isCropPart)
					{
						// end of the part that is within the crop selection
						int cropPartPointsCount = i - cropPartStartingPos + 1;
						// Both bounding outside points are included: a run at steps 3 and 4 that
						// ends at i = 5 gives 5 - 2 + 1 = 4 points.
						IContourLineProjected resultPart = this.ExtractPart(cropPartStartingPos + endingPos, cropPartPointsCount);
						((ContourLineProjected)resultPart).IsCropped = true;
						resultList.Add(resultPart);
						isCropPart = false;
					}
				}
			}

			return resultList;
		}

		private IList<IContourLineProjected> CropOpenContour(Bounds2 cropBounds)
		{
			List<IContourLineProjected> resultList = new List<IContourLineProjected>();
			int i = 0;
			bool isCropPart = false;
			int cropPartStartingPos = 0;
			while (i <= this.points.PointsCount)
			{
				bool inside = false;
				bool lastPoint = i == this.points.PointsCount;
				if (!lastPoint)
				{
					float x;
					float y;
					this.points.GetPoint(i, out x, out y);
					inside = cropBounds.IsInside(x, y);
				}

				// A run starting at index 0 has no point before it, hence the Math.Max.
				if (inside && !isCropPart)
				{
					// start of the part that is within the crop selection
					cropPartStartingPos = Math.Max(0, i - 1);
					isCropPart = true;
				}
				else if (!inside && isCropPart)
				{
					// end of the part that is within the crop selection
					int cropPartPointsCount = i - cropPartStartingPos + (lastPoint ? 0 : 1);
					// No trailing outside point exists after the last index: 5 points with a run
					// from 3 to the end give 5 - 2 + 0 = 3 points, indices 2 to 4.
					IContourLineProjected resultPart = this.ExtractPart(cropPartStartingPos, cropPartPointsCount);
					((ContourLineProjected)resultPart).IsCropped = true;
					resultList.Add(resultPart);
					isCropPart = false;
				}

				i++;
			}

			return resultList;
		}

		private IContourLineProjected ExtractPart(int startingPointIndex, int pointsCount)
		{
			// A part covering every point is this contour itself, which the callers then mark as
			// cropped.
			if (pointsCount == this.points.PointsCount)
			{
				return this;
			}
			else
			{
				return new ContourLineProjected(this.elevation, this.points.Extract(startingPointIndex, pointsCount, this.isClosed, true));
			}
		}

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
