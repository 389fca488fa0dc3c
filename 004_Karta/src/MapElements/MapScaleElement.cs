using System;
using System.Globalization;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Common.Props;
using Valtenor.Geometry;
using Karta.Painting;

namespace Karta.MapElements
{
	/// <summary>
	/// A decorating map element that paints a scale bar with its length (e.g. "500 m" or "2 km")
	/// in the bottom-left corner of the map.
	/// </summary>
	public class MapScaleElement : IPaintableMapElement
	{
		#region Constants

		/// <summary>
		/// SVG group name.
		/// </summary>
		private const string GroupName = "map scale";

		/// <summary>
		/// The longest the bar may get at relative size 1, in view units.
		/// </summary>
		private const float BaseMaxBarWidth = 100.0f;

		/// <summary>
		/// Distance of the bar from the left and bottom edges of the view.
		/// </summary>
		private const float Margin = 10.0f;

		/// <summary>
		/// SRID of geographic (longitude/latitude) coordinates, whose distances are geodetic.
		/// </summary>
		private const int GeographicSrid = 4326;

		#endregion Constants

		#region Variables

		private readonly ITextMeasurer textMeasurer;
		private readonly IUserSettings userSettings;
		private readonly int ownerLayerId;

		#endregion Variables

		#region Constructors

		/// <summary>
		/// Creates a new <see cref="MapScaleElement"/> instance owned by the given layer.
		/// </summary>
		/// <param name="ownerLayerId">The ID of the backing layer.</param>
		/// <param name="userSettings">The global user settings (whether to show the scale and
		/// its relative size).</param>
		/// <param name="textMeasurer">Text measurer supplying the font metrics of the label.</param>
		public MapScaleElement(int ownerLayerId, IUserSettings userSettings, ITextMeasurer textMeasurer)
		{
			this.ownerLayerId = ownerLayerId;
			this.userSettings = userSettings;
			this.textMeasurer = textMeasurer;
		}

		#endregion Constructors

		#region Properties

		public int OwnerLayerId
		{
			get { return this.ownerLayerId; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Paints the scale bar, except in tiled renders or when the "map.decoration.scale" user
		/// setting is off (default on).
		/// </summary>
		public void Paint(IMapRenderingContext context)
		{
			if ((context.MapRenderingSettings.Options & MapRenderingOptions.Tiled) == 0 &&
				userSettings.Get2<bool>("map.decoration.scale", true))
			{
				DrawMapScale(context);
			}
		}

		public void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		public void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		public IPaintableMapElement CloneElementForRendering()
		{
			return new MapScaleElement(this.ownerLayerId, this.userSettings, this.textMeasurer);
		}

		/// <summary>
		/// Rounds a distance down to 1, 2 or 5 times a power of ten, e.g. 740 gives 500 and 0.3
		/// gives 0.2.
		/// </summary>
		private static double RoundDownToNiceDistance(double distance)
		{
			double magnitude = Math.Pow(10, Math.Floor(Math.Log10(distance)));
			double leading = distance / magnitude;
			if (leading >= 5)
			{
				return 5 * magnitude;
			}

			if (leading >= 2)
			{
				return 2 * magnitude;
			}

			return magnitude;
		}

		/// <summary>
		/// Meters below 1000 are written as "m", longer distances as "km", e.g. 2000 gives "2 km".
		/// </summary>
		private static string FormatDistance(double meters)
		{
			if (meters < 1000)
			{
				return string.Format(CultureInfo.InvariantCulture, "{0:0.###} m", meters);
			}

			return string.Format(CultureInfo.InvariantCulture, "{0:0.###} km", meters / 1000);
		}

		private void DrawMapScale(IMapRenderingContext context)
		{
			float relativeSize = userSettings.Get2<float>("map.decoration.scale.size", 1.25f);
			float maxBarWidth = BaseMaxBarWidth * relativeSize;

			float x1 = Margin;
			float y = context.MapProjection.Viewport.LogicalHeight - Margin;
			float x2 = x1 + maxBarWidth;

			// The ground length of the longest bar, measured between the unprojected ends.
			PointD2 mapPoint1 = context.MapProjection.Unproject(new PointF2(x1, y));
			PointD2 mapPoint2 = context.MapProjection.Unproject(new PointF2(x2, y));
			double maxBarMeters;
			if (context.MapProjection.CoordinateSrid == GeographicSrid)
			{
				maxBarMeters = GeometryUtils.GeodeticDistanceApproximate(mapPoint1.X, mapPoint1.Y, mapPoint2.X, mapPoint2.Y);
			}
			else
			{
				double dx = mapPoint2.X - mapPoint1.X;
				double dy = mapPoint2.Y - mapPoint1.Y;
				maxBarMeters = Math.Sqrt(dx * dx + dy * dy);
			}

			// Nothing sensible to show (e.g. the view is beyond the map's valid area).
			if (double.IsNaN(maxBarMeters) || double.IsInfinity(maxBarMeters) || maxBarMeters <= 0)
			{
				return;
			}

			double barMeters = RoundDownToNiceDistance(maxBarMeters);
			float barWidth = (float)(maxBarWidth * barMeters / maxBarMeters);

			PaintStyling style = CreateStyle(relativeSize);
			context.Painter.BeginGroup(GroupName, style);
			this.textMeasurer.SetTypeface(style);

			float tickHeight = 5 * relativeSize;
			PointF2List bar = new PointF2List(4);
			bar.AddPoint(x1, y - tickHeight);
			bar.AddPoint(x1, y);
			bar.AddPoint(x1 + barWidth, y);
			bar.AddPoint(x1 + barWidth, y - tickHeight);
			context.Painter.DrawLines(bar);

			// The label sits centred above the bar, its bottom edge just above the ticks.
			context.Painter.DrawText(
				FormatDistance(barMeters),
				x1 + barWidth / 2, y - tickHeight - 2,
				Int32.MaxValue,
				Alignment.Center, Alignment.Far);
		}

		private static PaintStyling CreateStyle(float relativeSize)
		{
			PaintStyling style = new PaintStyling();
			style.Set("painting-smoothing-antialiased", true);
			style.Set("font-family", "Tahoma");
			style.Set("font-size", 10.0f * relativeSize);
			style.Set("font-bold", true);
			style.Set("font-color", System.Drawing.Color.Black.ToArgb());
			style.Set("text-outline-color", System.Drawing.Color.White.ToArgb());
			style.Set("text-outline-width", 2.0f);
			style.Set("pen-color", System.Drawing.Color.Black.ToArgb());
			style.Set("pen-opacity", 1.0f);
			style.Set("pen-width", 1.5f * relativeSize);
			style.Set("line-style", DashStyle.Solid);
			return style;
		}

		#endregion Methods
	}
}
