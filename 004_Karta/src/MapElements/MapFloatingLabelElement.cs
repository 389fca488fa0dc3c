using System;

using Valtenor.Common.Props;
using Valtenor.MapProjections;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Karta.Painting;
using Karta.Painting.Shapes;

using Valtenor.OsmLibrary.Properties;
using Valtenor.Geometry;
using Karta.Extensibility;

namespace Karta.MapElements
{
	/// <summary>
	/// A decorating map element that paints the attribute text on a map.
	/// </summary>
	public class MapFloatingLabelElement : IPaintableMapElement
	{
		#region Constants

		/// <summary>
		/// SVG group name.
		/// </summary>
		private const string GroupName = "floating label";

		#endregion Constants

		#region Variables

		/// <summary>
		/// Stores reusable elements for text measuring. The property is used to
		/// retrieve font metrics.
		/// </summary>
		private ITextMeasurer textMeasurer;

		/// <summary>
		/// A paint style of this particular description.
		/// </summary>
		private PaintStyling style;

		/// <summary>
		///  A user settings readonly object.
		/// </summary>
		private IUserSettings userSettings;

		/// <summary>
		/// A map element which owns this decorating element and is
		/// used as an identification of the decoration (for rendering
		/// context query).
		/// </summary>
		private int ownerLayerId;

		#endregion Variables

		#region Constructors

		/// <summary>
		/// Creates a new <see cref="MapFloatingLabelElement"/> instance and
		/// associates the instance with a layer/map state machine.
		/// </summary>
		/// <param name="ownerLayerId">The ID of the backing layer. This is used
		/// to recognize the layer instance at re-rendering time.</param>
		/// <param name="userSettings">The global user settings.</param>
		/// <param name="textMeasurer">Text measuring device used to determin boundaries of the label.</param>
		public MapFloatingLabelElement(int ownerLayerId,
			IUserSettings userSettings, ITextMeasurer textMeasurer)
		{
			this.ownerLayerId = ownerLayerId;
			this.userSettings = userSettings;
			this.textMeasurer = textMeasurer;

			this.style = new PaintStyling();
			style.Set("font-family", "Tahoma");
			style.Set("font-size", 14.0f);
			style.Set("font-bold", true);
			style.Set("font-stretch", 0.8f);
			style.Set("font-color", System.Drawing.Color.Black.ToArgb());
			style.Set("pen-color", System.Drawing.Color.Black.ToArgb());
			// Outline colour is given without an alpha byte, unlike the Color-based values above;
			// its opacity is set separately to 0.75.
			style.Set("text-outline-color", 0xFFFFFF);
			style.Set("text-outline-opacity", 0.75f);
			style.Set("text-outline-width", 3.0f);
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
		/// <param name="context">The current map rendering context.</param>
		public void Paint(IMapRenderingContext context)
		{
			// Attribution is drawn only on non-tiled, non-high-speed renders, and only while the
			// user setting is on (default on).
			if ((context.MapRenderingSettings.Options & MapRenderingOptions.Tiled) == 0 &&
				(context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) == 0 &&
				userSettings.Get2<bool>("map.decoration.attribution", true))
			{
				DrawFloatingLabel(context);
			}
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
			return new MapFloatingLabelElement(this.ownerLayerId, this.userSettings, this.textMeasurer);
		}

		/// <summary>
		/// Draws the floating attribution label text in the bottom-right
		/// corner of the map.
		/// </summary>
		/// <param name="context">The current map rendering context.</param>
		private void DrawFloatingLabel(IMapRenderingContext context)
		{
			string floatingLabelText = GetFloatingLabelText(context);

			// A null or empty attribution text draws nothing and opens no painter group.
			if (String.IsNullOrEmpty(floatingLabelText))
				return;

			float y = (float)context.MapProjection.Viewport.LogicalHeight;
			float x = (float)context.MapProjection.Viewport.LogicalWidth;

			// Draw text in the bottom-right corner of the screen.
			context.Painter.BeginGroup(GroupName, this.style);
			// Typeface must match the label style before drawing, since the measurer supplies the
			// font metrics used by the painter.
			this.textMeasurer.SetTypeface(this.style);

			const float paddingEdgeAndText = 5.0F;
			x -= paddingEdgeAndText;
			y -= paddingEdgeAndText;

			// Far/far alignment makes the point 5 units in from the bottom-right corner the text's
			// bottom-right corner.
			context.Painter.DrawText(
				floatingLabelText, 
				x, y,
				// Hack: use a big enough number for 'max width' to ensure text is not split
				Int32.MaxValue,
				Alignment.Far, Alignment.Far);
		}

		/// <summary>
		/// Constructs the floating attribute label text.
		/// </summary>
		/// <param name="context">The current map rendering context.</param>
		/// <returns>The floating label text.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		private string GetFloatingLabelText(IMapRenderingContext context)
		{
			return context.Map.AttributionText;
		}
		#endregion Methods
	} // class MapFloatingLabelElement
} // namespace
