using System;
using Valtenor.Common.Props;

using Valtenor.MapProjections;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;


using Karta.RenderingRules;
using Karta.Painting;
using Karta.Painting.Shapes;
using Karta.MapProjections.WebMercator;
using Valtenor.OsmLibrary.Properties;
using Valtenor.Geometry;

namespace Karta.MapElements
{
	/// <summary>
	/// A decorating map element that paints the grid of parallels and meridians of the Earth.
	/// </summary>
	public class MapGridElement : IPaintableMapElement
	{
		#region Constants

		/// <summary>
		/// SVG group name for latitude.
		/// </summary>
		private const string LatitudeGroupName = "map grid (latitude)";

		/// <summary>
		/// SVG group name for longitude.
		/// </summary>
		private const string LongitudeGroupName = "map grid (longitude)";

		#endregion Constants

		#region Variables

		/// <summary>
		/// Stores reusable elements for text measuring. The property is used to
		/// retrieve font metrics.
		/// </summary>
		private ITextMeasurer textMeasurer;

		/// <summary>
		/// An array of ordered factors which are used for rendering nice
		/// grids at different zoom levels.
		/// </summary>
		private int[] gridFactors;

		/// <summary>
		/// A paint style for latitude. Initialized in Initialize() method.
		/// </summary>
		private PaintStyling latitudeStyle;

		/// <summary>
		/// A paint style for longitude. Initialized in Initialize() method.
		/// </summary>
		private PaintStyling longitudeStyle;

		/// <summary>
		/// A user settings readonly object.
		/// </summary>
		private readonly IUserSettings userSettings;

		/// <summary>
		/// A map element which owns this decorating element and is
		/// used as an identification of the decoration (for rendering
		/// context query).
		/// </summary>
		private readonly int ownerLayerId;

		#endregion Variables

		#region Constructors

		/// <summary>
		/// Creates a new <see cref="MapGridElement"/> instance and
		/// associates the instance with a layer/map state machine.
		/// </summary>
		/// <param name="ownerLayerId">The ID of the backing layer. This is used
		/// to recognize the layer instance at re-rendering time.</param>
		/// <param name="userSettings">The global user settings.</param>
		/// <param name="textMeasurer">Text measurer.</param>
		public MapGridElement(int ownerLayerId, IUserSettings userSettings,
			ITextMeasurer textMeasurer)
		{
			this.ownerLayerId = ownerLayerId;
			this.userSettings = userSettings;
			this.textMeasurer = textMeasurer;

			this.Initialize();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the identifier of the backing layer.
		/// </summary>
		public int OwnerLayerId
		{
			get { return this.ownerLayerId; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Paints the decoration.
		/// </summary>
		/// <param name="context">The current context.</param>
		public void Paint(IMapRenderingContext context)
		{
			if ((context.MapRenderingSettings.Options & MapRenderingOptions.Tiled) == 0 &&
				userSettings.Get2<bool>("map.decoration.grid", true))
				DrawGrid(context);
		}

		#region Labelling support

		/// <summary>
		/// Collects label from this element for further processing.
		/// </summary>
		/// <param name="labels"><see cref="LabelPlacementProblem"/> instance to collect to</param>
		/// <param name="context"><see cref="IMapRenderingContext"/> to use when collecting labels</param>
		public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// Paints labels according to <see cref="LabelPlacementSolution"/> returned by AutoLabelPlacement
		/// </summary>
		/// <param name="labels">label placement solution being painted</param>
		/// <param name="context">map rendering context to use (<see cref="IMapRenderingContext"/>)</param>
		public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}
		#endregion

		/// <summary>
		/// Creates a clone of the backing element for threaded rendering purposes.
		/// Only the <see cref="OwnerLayerId"/> integer property is carried over. Use the
		/// method when dealing with tiled rendering.
		/// </summary>
		/// <returns>The cloned element.</returns>
		public IPaintableMapElement CloneElementForRendering()
		{
			// We only copy the minimum set of data used for painting/rendering purposes.
			return new MapGridElement(this.ownerLayerId, this.userSettings,
				this.textMeasurer);
		}

		/// <summary>
		/// Initializes the necessary data members.
		/// </summary>
		private void Initialize()
		{
			// Multiplied in order to form the grid step in arc seconds: 1, 5, 15, 30, 60, 300,
			// 900, 1800, 3600, 7200, 36000, 72000, 216000; the step becomes 1", 5", 15", 30", 1',
			// 5', 15', 30', 1°, 2°, 10°, 20°, 60°.
			this.gridFactors = new[] { 1, 5, 3, 2, 2, 5, 3, 2, 2, 2, 5, 2, 3 };

			this.latitudeStyle = new PaintStyling();

			this.latitudeStyle.Set("painting-smoothing-antialiased", true);

			this.latitudeStyle.Set("font-family", "Tahoma");
			this.latitudeStyle.Set("font-size", 12.0f);
			this.latitudeStyle.Set("font-bold", true);
			this.latitudeStyle.Set("font-stretch", 0.85f);
			this.latitudeStyle.Set("text-outline-width", 2.0f);
			this.latitudeStyle.Set("text-outline-color", System.Drawing.Color.White.ToArgb());

			this.latitudeStyle.Set("font-color", System.Drawing.Color.FromArgb(0x30, 0x30, 0x30).ToArgb());

			this.latitudeStyle.Set("pen-color", System.Drawing.Color.FromArgb(0xb0, 0xb0, 0xb0).ToArgb());

			this.latitudeStyle.Set("pen-width", 0.5f);

			// Longitude style starts as a copy so it can be changed later without affecting the
			// latitude style.
			this.longitudeStyle = this.latitudeStyle.CloneStyle();
		}

		/// <summary>
		/// Draws a grid overlay on the screen.
		/// </summary>
		/// <param name="context">A context containing field of vision boundangles etc.</param>
		private void DrawGrid(IMapRenderingContext context)
		{
			// Grid lines are computed in geographic degrees via VisibleBounds, which only the Web
			// Mercator projection provides here; other projections draw no grid.
			if (!(context.MapProjection is WebMercatorProjection))
			{
				return; 
			}

			var visibleBounds = ((WebMercatorProjection)context.MapProjection).VisibleBounds;

			int gridThreshold = 1;

			// Find the threshhold granularity we will fit to
			for (int ti = 0; ti < gridFactors.Length; ti++)
			{
				gridThreshold *= gridFactors[ti];

				int approximateWidthInPixels = 100;
				// Pixels per grid step: viewport width divided by the number of steps across the
				// visible width in seconds. For example a 1000 px view spanning 1° (3600") gives
				// 100 px at a 360" step.
				var widthOfThresholdInPixels = context.MapProjection.Viewport.LogicalWidth / ((visibleBounds.DeltaX * 3600.0) / gridThreshold);

				// Stops at the first step at least 100 px wide; if none reaches it, the loop ends
				// with the largest step, 60°.
				if (widthOfThresholdInPixels >= approximateWidthInPixels)
					break;
			}

			// Latitude uses the step chosen from the horizontal span, so parallels and meridians
			// share the same spacing in degrees.
			double latitudeMinThreshold = gridThreshold;


			this.textMeasurer.SetTypeface(this.latitudeStyle);

			context.Painter.BeginGroup(LatitudeGroupName, this.latitudeStyle);

			// Parallels
			PointD2Array dataPoints = new PointD2Array(2);

			// Convert to seconds
			int latitudeFirstCandidate = 
				(((int)(visibleBounds.MinY * 3600.0)) / ((int)latitudeMinThreshold)) * (int)latitudeMinThreshold;

			// Starts at a multiple of the step; integer division truncates toward zero, so for
			// negative minimums the first line can lie just outside the view and is clipped there.
			for (int latitude = latitudeFirstCandidate; latitude < visibleBounds.MaxY * 3600; latitude += ((int)latitudeMinThreshold))
			{
				double latVal = (double)latitude / 3600;

				// Lines beyond the poles are skipped rather than projected.
				if (latVal < -90 || latVal > 90)
					continue;				
				
				dataPoints.SetPoint(0, visibleBounds.MinX, latVal);
				dataPoints.SetPoint(1, visibleBounds.MaxX, latVal);

				IPointF2List projectedPoints = context.MapProjection.Project(dataPoints);


				context.Painter.DrawLines(projectedPoints);
				// Latitude labels sit 10 units right of the line's left end, vertically centred on
				// it.
				context.Painter.DrawText(new Angular(latVal).ToString(AngularFormatOptions.CardinalDirectionText),
					projectedPoints.GetX(0) + 10, projectedPoints.GetY(0),
					Int32.MaxValue, Alignment.Near, Alignment.Center);
			}

			// Meridians
			context.Painter.BeginGroup(LongitudeGroupName, this.longitudeStyle);

			int textWidth = 10;

			// Convert to seconds
			int longitudeFirstCandidate =
				(((int)(visibleBounds.MinX * 3600.0)) / gridThreshold) * gridThreshold;

			for (int longitude = longitudeFirstCandidate; longitude < visibleBounds.MaxX * 3600; longitude += gridThreshold)
			{
				double longVal = (double)longitude / 3600;

				// Meridians outside -180 to 180 are skipped, so no lines appear past the
				// antimeridian.
				if (longVal < -180 || longVal > 180)
					continue;

				dataPoints.SetPoint(0, longVal, visibleBounds.MinY);
				dataPoints.SetPoint(1, longVal, visibleBounds.MaxY);

				IPointF2List projectedPoints = context.MapProjection.Project(dataPoints);

				context.Painter.DrawLines(projectedPoints);
				// Longitude labels are centred on the meridian and placed 10 units below its MaxY
				// end; Near vertical alignment puts the top of the text there.
				context.Painter.DrawText(new Angular(longVal).ToString(
					AngularFormatOptions.CardinalDirectionText),
					projectedPoints.GetX(0), projectedPoints.GetY(1) + textWidth,
					Int32.MaxValue, Alignment.Center, Alignment.Near);
			}
		}
		#endregion Methods
	} // class MapGridElement
} // namespace
