using System;

using Valtenor.Common.Props;
using Valtenor.MapProjections;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;

using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;
using Karta.Painting;
using Karta.Painting.Shapes;

using Valtenor.OsmLibrary.Properties;
using Valtenor.OsmLibrary;

namespace Karta.MapElements
{
	/// <summary>
	/// A decorating map element that paints a logo image on a map.
	/// </summary>
	public class LogoElement : IPaintableMapElement
	{
		#region Variables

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
		/// Creates a new <see cref="LogoElement"/> instance and
		/// associates the instance with a layer/map state machine.
		/// </summary>
		/// <param name="ownerLayerId">The ID of the backing layer. This is used to
		/// recognize the layer instance at re-rendering time.</param>
		/// <param name="userSettings">The global user settings.</param>
		public LogoElement(int ownerLayerId, IUserSettings userSettings)
		{
			this.ownerLayerId = ownerLayerId;
			this.userSettings = userSettings;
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
			var logoLocation = this.userSettings.Get<ResourceLocation>("map.decoration.logo");

			// No configured logo, or an empty location, means nothing is drawn.
			if (logoLocation == null || String.IsNullOrEmpty(logoLocation.Location))
				return;

			// The logo is skipped in tiled and high-speed rendering, so it appears only on whole
			// single-image renders.
			if ((context.MapRenderingSettings.Options & MapRenderingOptions.Tiled) == 0 &&
				(context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) == 0)
			{
				DrawLogo(context, logoLocation.Location);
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
			return new LogoElement(this.ownerLayerId, userSettings);
		}

		/// <summary>
		/// Draws the logo image in the top-right corner of the map.
		/// </summary>
		/// <param name="context">The current map rendering context.</param>
		/// <param name="logoImageLocation">The location of the logo image.</param>
		private void DrawLogo(IMapRenderingContext context, string logoImageLocation)
		{
			const int marginX = 20;
			const int marginY = 20;

			// Anchored 20 units in from the right edge and 20 down from the top; with far/near
			// alignment the icon's top-right corner sits at this point.
			ShapePlacement placementPoint = new ShapePlacement(context.MapProjection.Viewport.LogicalWidth - marginX, marginY);
			ShapePlacement[] placement = new[] { placementPoint };

			// Width of the logo falls back to 100 when the setting is absent.
			var logoSize = userSettings.Get2("map.decoration.logo.width", 100);

			// The logo group uses an empty style; the icon needs no pen or font settings.
			context.Painter.BeginGroup("logo", new PaintStyling());
			context.Painter.DrawIcon(logoImageLocation, logoSize, Alignment.Far, Alignment.Near, placement);
		}
		#endregion Methods
	} // class LogoElement
} // namespace
