/*
 * Paints the contour lines of one feature, and optionally their elevation labels, straight onto
 * the map. The constructor reads line and text settings from the symbol's rendering properties
 * into paint styles and zoom-dependent values. Each Paint call projects the feature's visible
 * contours into a reusable projected set and smooths them with a cardinal spline. It then draws
 * the lines, runs the contour labeling algorithm over the same set and draws its labels, and
 * finally clears the set. Labels are drawn inside Paint, so the shared label placement hooks do
 * nothing.
 */
using System.Globalization;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Geometry.Algorithms.Curves.CurveInterpolation;
using Valtenor.Geometry.Algorithms.MapLabeling.ContourLabeling;
using Valtenor.Geometry.Contours;
using Valtenor.OsmLibrary.Grids;
using Valtenor.OsmLibrary.Properties;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Karta.RenderingRules;
using Karta.Painting;
using Karta.MapElements;

namespace Karta.DataSources.Contours
{
	public class ContoursMapElement : MapElementUsingSymbolData
	{
		public ContoursMapElement(SymbolData symbolData, IContoursLabelMeasurer labelMeasurer)
			: base(symbolData)
		{
			// The painter group name is derived from the feature name, and the label group appends
			// " (labels)" to it.
			groupName = string.Format(CultureInfo.InvariantCulture, "{0} (contours)", Feature.Name);
			style = new PaintStyling();

			// contour line
			Style.Set<int>("pen-color", RenderingProperties.Get<int>("line-color"));
			LineOpacity = RenderingProperties.Get<INumericZoomableValue>("line-opacity");
			Style.Set<DashStyle>("line-style", RenderingProperties.Get<DashStyle>("line-style"));
			Style.Set<HatchStyle>("line-hatch", RenderingProperties.Get<HatchStyle>("line-hatch"));
			Style.Set<int>("line-hatch-color", RenderingProperties.Get<int>("line-hatch-color"));
			lineHatchOpacity = RenderingProperties.Get<INumericZoomableValue>("line-hatch-opacity");
			Style.Set<LineJoin>("line-join", RenderingProperties.Get<LineJoin>("line-join"));
			Style.Set<LineCap>("line-start-cap", RenderingProperties.Get<LineCap>("line-start-cap"));
			Style.Set<LineCap>("line-end-cap", RenderingProperties.Get<LineCap>("line-end-cap"));
			Width = RenderingProperties.Get<INumericZoomableValue>("line-width");
			// Labeling is off unless the property is present and true, since false is passed as
			// the default.
			shouldLabel = RenderingProperties.Get<bool>("map.rendering.contour.label", false);

			// contour label
			curveInterpolator = new CardinalSplineInterpolator();
			contoursLabelingAlgorithm = new Brirera1ContoursLabelingAlgorithm();
			contoursLabelingParameters = new ContoursLabelingParameters();
			contoursLabelingParameters.ElevationInterval = 1.0;
			contoursLabelingParameters.ContoursLabelMeasurer = labelMeasurer;
			// A fixed random seed is used rather than one derived from time, and the coverage
			// range and minimum same-label distance are both fixed at 600.
			contoursLabelingParameters.RandomSeed = 100;
			contoursLabelingParameters.LabelCoverageRange = 600;
			contoursLabelingParameters.MinimumSameLabelDistance = 600;

			var labelStyle = new PaintStyling();
			contoursLabelingParameters.LabelStyle = labelStyle;
			labelStyle.Set<int>("font-color", RenderingProperties.Get<int>("text-color"));
			textOpacity = RenderingProperties.Get<INumericZoomableValue>("text-opacity");
			labelStyle.Set<string>("font-family", RenderingProperties.Get<string>("font-family"));
			fontStretch = RenderingProperties.Get<INumericZoomableValue>("font-stretch");
			textLetterSpacing = RenderingProperties.Get<INumericZoomableValue>("text-letter-spacing");
			textLineSpacing = RenderingProperties.Get<INumericZoomableValue>("text-line-spacing");
			labelStyle.Set<int>("text-outline-color", RenderingProperties.Get<int>("text-halo-color"));
			textOutlineOpacity = RenderingProperties.Get<INumericZoomableValue>("text-halo-opacity");
			textOutlineWidth = RenderingProperties.Get<INumericZoomableValue>("text-halo-width");
			fontSize = RenderingProperties.Get<INumericZoomableValue>("font-size");
			string fontWeight = RenderingProperties.Get<string>("font-weight");
			// The bold, italic and underline flags are set only for exact case-insensitive matches
			// of "bold", "italic" and "underline"; any other value leaves the flag false.
			labelStyle.Set<bool>("font-bold", string.Compare(fontWeight, "bold", System.StringComparison.OrdinalIgnoreCase)==0);
			string fontStyle = RenderingProperties.Get<string>("font-style");
			labelStyle.Set<bool>("font-italic", string.Compare(fontStyle, "italic", System.StringComparison.OrdinalIgnoreCase) == 0);
			string textDecoration = RenderingProperties.Get<string>("text-decoration");
			labelStyle.Set<bool>("font-underlined", string.Compare(textDecoration, "underline", System.StringComparison.OrdinalIgnoreCase) == 0);

			// This set holds projected lines only while a paint is running; it is filled by
			// PrepareContours and emptied at the end of Paint.
			contoursSet = new ContoursSet(Feature.Srid);
		}

		public INumericZoomableValue Width
		{
			get { return width; }
			set { width = value; }
		}

		public INumericZoomableValue LineOpacity
		{
			get { return lineOpacity; }
			set { lineOpacity = value; }
		}

		public PaintStyling Style
		{
			get { return style; }
			set { style = value; }
		}


		#region IPaintableMapElement Members

		public override void Paint(IMapRenderingContext context)
		{
			// In high-speed rendering mode, contours are skipped entirely.
			if ((context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) != 0) return;

			if (!IsVisibleInContext(context))
			{
				return;
			}

			// generate the polylines within the region of interest
			interpolationParameters.ViewBounds = Bounds2.FromXYWH(context.Viewport.X, context.Viewport.Y, context.Viewport.LogicalWidth, context.Viewport.LogicalHeight);

			// The view bounds have just been set on the interpolation parameters, which are then
			// used by PrepareContours. The projection is chosen to match the feature's SRID.
			var currentProj = context.MapProjection.GetProjectionForSrid(Feature.Srid);
			PrepareContours(context, currentProj);
			PaintContours(context);
			PaintContourLabels(context);
			// Clearing after painting releases the projected lines until the next paint.
			contoursSet.Clear();

			return;
		}

		/// <summary>
		/// Left empty because contour labels are placed and drawn within Paint itself.
		/// </summary>
		public override void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		public override void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// This element cannot be cloned for rendering; any attempt throws NotSupportedException.
		/// </summary>
		public override IPaintableMapElement CloneElementForRendering()
		{
			throw new System.NotSupportedException();
		}

		#endregion


		private void UpdateAndApplyContourLineStyle(IMapRenderingContext context)
		{
			// pen-width has a reference value of 3
			context.SetReferenceValue(3.0);
			// The reference value is context state read by CalculateValue: width is evaluated
			// against 3, and the reference is then reset to 1 before the opacities are evaluated.
			// Changing this order changes the computed values.
			style.Set<float>("pen-width", (float)width.CalculateValue(context));
			context.SetReferenceValue(1.0);
			style.Set<float>("pen-opacity", (float)lineOpacity.CalculateValue(context));
			style.Set<float>("line-hatch-opacity", (float)lineHatchOpacity.CalculateValue(context));
			context.Painter.BeginGroup(groupName, style);
		}

		private void UpdateAndApplyContourLabelStyle(IMapRenderingContext context)
		{
			// Font size is evaluated against a reference of 8, and the other text values against
			// 1.
			context.SetReferenceValue(8.0);
			float mySize = (float)fontSize.CalculateValue(context);
			contoursLabelingParameters.LabelStyle.Set<float>("font-size", mySize);
			context.SetReferenceValue(1.0);
			contoursLabelingParameters.LabelStyle.Set<float>("font-stretch", (float)fontStretch.CalculateValue(context));
			contoursLabelingParameters.LabelStyle.Set<float>("text-letter-spacing", (float)textLetterSpacing.CalculateValue(context));
			contoursLabelingParameters.LabelStyle.Set<float>("text-line-spacing", (float)textLineSpacing.CalculateValue(context));
			contoursLabelingParameters.LabelStyle.Set<float>("font-opacity", (float)textOpacity.CalculateValue(context));
			contoursLabelingParameters.LabelStyle.Set<float>("text-outline-opacity", (float)textOutlineOpacity.CalculateValue(context));
			// The halo width is evaluated against the font size just computed; for example, a
			// computed size of 10 gives a reference value of 10.
			context.SetReferenceValue(mySize);
			contoursLabelingParameters.LabelStyle.Set<float>("text-outline-width", (float)textOutlineWidth.CalculateValue(context));
			context.Painter.BeginGroup(groupName + " (labels)", contoursLabelingParameters.LabelStyle);
		}

		private void PrepareContours(IMapRenderingContext context, IMapProjection proj)
		{
			contoursSet.Clear();

			// The predicates accept every polyline, and each one is cast to
			// ContourAsFeaturePolyline. This matches the elements built by
			// ContoursFeatureQueryExecutor; any other element type would make the cast throw.
			foreach (ContourAsFeaturePolyline p in Feature.GetPolylines(a => true, (a, b) => true, true))
			{
				// Lines whose bounds the projection reports as hidden are skipped before their
				// points are read or projected.
				if (proj.IsHidden(p.Bounds)) continue;

				IPointD2List contourPoints = p.Points;
				IPointF2List projectedPoints = proj.Project(contourPoints);

				// When the interpolator returns null for a line, that line is neither drawn nor
				// labeled.
				LineStringInfo msInfoFirst = curveInterpolator.InterpolateCurve(projectedPoints, interpolationParameters);
				if (msInfoFirst != null)
				{
					ContourLineProjected contour = new ContourLineProjected(p.Elevation, msInfoFirst.Points);
					contoursSet.AddContour(contour);
				}
			}
		}

		private void PaintContours(IMapRenderingContext context)
		{
			UpdateAndApplyContourLineStyle(context);
			foreach (IContoursForElevation contourSet in contoursSet.EnumerateElevations())
			{
				foreach (ContourLineProjected contour in contourSet.EnumerateLines())
				{
					// All lines are drawn inside the single group opened by
					// UpdateAndApplyContourLineStyle.
					context.Painter.DrawLines(contour.PointsF);
				}
			}
		}

		private void PaintContourLabels(IMapRenderingContext context)
		{
			if (!shouldLabel) return;

			UpdateAndApplyContourLabelStyle(context);

			// Parallelism and view bounds are refreshed on every paint from the current context
			// before labeling runs.
			contoursLabelingParameters.MaxDegreeOfParallelism = context.MaxDegreeOfParallelism;
			contoursLabelingParameters.ViewBounds = Bounds2.FromXYWH(context.Viewport.X, context.Viewport.Y, context.Viewport.LogicalWidth, context.Viewport.LogicalHeight);
			ContoursLabels contoursLabels = new ContoursLabels();
			contoursLabelingAlgorithm.LabelContours(contoursSet, contoursLabels, contoursLabelingParameters);
			foreach (ContourLabel l in contoursLabels.Labels)
			{
				// The text baseline runs between two line points on either side of the label
				// anchor, each LabelLength / 3.5 away and rounded to an index. For example, with
				// LinePoint 50 and LabelLength 14 the offset is 4, giving points 46 and 54.
				PointF2Array p = new PointF2Array(2);
				p.SetPoint(0, l.ContourLine.GetPointAt((int)System.Math.Round(l.LinePoint - l.LabelLength / 3.5, 0)));
				p.SetPoint(1, l.ContourLine.GetPointAt((int)System.Math.Round(l.LinePoint + l.LabelLength / 3.5, 0)));

				// The label text is the elevation in invariant-culture form, and the boolean
				// passed is true when the label angle is below 90 or above 270.
				context.Painter.DrawText(l.ContourLine.Elevation.ToString(CultureInfo.InvariantCulture), p, 0.5f, l.Angle < 90 || l.Angle > 270, 1f, 0,
				                         Alignment.Center, null);
			}
		}


		/// <summary>
		/// These parameters are shared across paints, and their view bounds are overwritten at the
		/// start of each Paint.
		/// </summary>
		private readonly CurveInterpolationParameters interpolationParameters = new CurveInterpolationParameters(0.89f, 4f);
		private PaintStyling style;
		private INumericZoomableValue width = new NumericZoomableValue(1.0);
		private INumericZoomableValue lineOpacity = new NumericZoomableValue(1.0);
		private INumericZoomableValue lineHatchOpacity = new NumericZoomableValue(1.0);
		private string groupName;
		private CardinalSplineInterpolator curveInterpolator;
		private IContoursLabelingAlgorithm contoursLabelingAlgorithm;
		private ContoursLabelingParameters contoursLabelingParameters;
		private ContoursSet contoursSet;
		private bool shouldLabel;

		private INumericZoomableValue textOpacity;
		private INumericZoomableValue fontStretch;
		private INumericZoomableValue textLetterSpacing;
		private INumericZoomableValue textLineSpacing;
		private INumericZoomableValue textOutlineOpacity;
		private INumericZoomableValue textOutlineWidth;
		private INumericZoomableValue fontSize;
	}
}
