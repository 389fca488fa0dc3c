/*
 * Draws a feature's icon image at placements computed for the feature. The constructor reads the
 * image, alignment, size, placement mode, orientation, spacing and angle from the rendering
 * properties. Each Paint evaluates size and spacing for the context and opens a painter group. It
 * then builds the placements and passes them, with the size and both alignments, to the painter's
 * DrawIcon.
 */
using System;
using System.Globalization;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Valtenor.MapProjections;
using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;
using Karta.Painting;

namespace Karta.MapElements
{
	public class IconElement : PlaceableElementBase
	{
		public IconElement(SymbolData symbolData) : base(symbolData)
		{
			groupName = String.Format(CultureInfo.InvariantCulture, "{0} (icon)", Feature.Name);
			style = new PaintStyling();

			IconLocation = RenderingProperties.Get<ResourceLocation>("icon-image");
			HorizontalAlignment = RenderingProperties.Get<Alignment>("align-horizontal");
			VerticalAlignment = RenderingProperties.Get<Alignment>("align-vertical");
			ShapeSize = RenderingProperties.Get<NumericZoomableValue>("icon-width");
			ElementPlacementMode = RenderingProperties.Get<ElementPlacementMode>("shape-mode");
			ElementOrientation = RenderingProperties.Get<ElementOrientation>("shape-orientation");
			ShapeSpacing = RenderingProperties.Get<NumericZoomableValue>("shape-spacing");
			Angle = RenderingProperties.Get<float>("angle");
		}

		public Alignment HorizontalAlignment
		{
			get
			{
				return horizontalAlignment;
			}
			set
			{
				horizontalAlignment = value;
			}
		}

		public ResourceLocation IconLocation
		{
			get
			{
				return iconLocation;
			}
			set
			{
				iconLocation = value;
			}
		}

		public Alignment VerticalAlignment
		{
			get
			{
				return verticalAlignment;
			}
			set
			{
				verticalAlignment = value;
			}
		}

		// IMapElement membership
		public override void Paint(IMapRenderingContext context)
		{
			if (!IsVisibleInContext(context))
			{
				return;
			}

			UpdateAndApplyStyle(context);

			ConstructPlacements(context);
			RenderIcons(context);
		}

		public override void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		public override void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// The constructor rereads the rendering properties. The alignments and icon location are
		/// then copied over it, so values changed after construction carry over to the clone.
		/// </summary>
		public override IPaintableMapElement CloneElementForRendering()
		{
			IconElement instance = new IconElement(SymbolData);
			CopyToClone(instance);

			instance.horizontalAlignment = horizontalAlignment;
			instance.verticalAlignment = verticalAlignment;
			instance.iconLocation = iconLocation;

			return instance;
		}

		#region Private

		private ResourceLocation iconLocation;

		/// <summary>
		/// Center is only the starting value; the constructor overwrites both alignments from
		/// align-horizontal and align-vertical.
		/// </summary>
		private Alignment horizontalAlignment = Alignment.Center;
		private Alignment verticalAlignment = Alignment.Center;
		private readonly PaintStyling style;
		private readonly String groupName;

		private void UpdateAndApplyStyle(IMapRenderingContext context)
		{
			// Size is evaluated with reference value 20 and spacing with reference value 2.
			// Spacing is a multiple of the icon size: a size of 16 with spacing 2.5 gives an
			// ActualSpacing of 40.
			context.SetReferenceValue(20);
			ActualSize = (float)ShapeSize.CalculateValue(context);

			context.SetReferenceValue(2);
			ActualSpacing = (float)(ShapeSpacing.CalculateValue(context) * ActualSize);

			context.Painter.BeginGroup(groupName, style);
		}

		private void RenderIcons(IMapRenderingContext context)
		{
			// ActualSize is set earlier in the same Paint, so DrawIcon gets the size for the
			// current context.
			context.Painter.DrawIcon(iconLocation.Location, ActualSize,
				horizontalAlignment, verticalAlignment, ShapePlacements);
		}

		#endregion
	}	// public class IconElement : PlaceableElementBase
}
