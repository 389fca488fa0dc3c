using System;
using System.Globalization;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.OsmLibrary.Properties;
using Karta.MapElements.ShapeDefinitions;
using Karta.Painting;
using Karta.Painting.Shapes;
using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;

namespace Karta.MapElements
{
	/// <summary>
	/// Paints a marker shape (square, circle, triangle, diamond or a custom shape definition) at
	/// the feature's placements: on its points, along its lines and at area centres, with size,
	/// spacing, fill and outline resolved per zoom level.
	/// </summary>
	public class ShapeElement : PlaceableElementBase
	{
		public ShapeElement(SymbolData symbolData) : base(symbolData)
		{
			groupName = String.Format(CultureInfo.InvariantCulture, "{0} (shape)", Feature.Name);
			style = new PaintStyling();

			shapeType = RenderingProperties.Get<ShapeType>("shape");
			shapeDefinition = RenderingProperties.Get<ShapeDefinition>("shape-def");
			aspectRatio = RenderingProperties.Get<INumericZoomableValue>("shape-aspect");
			ShapeSize = RenderingProperties.Get<INumericZoomableValue>("shape-size");
			ShapeSpacing = RenderingProperties.Get<INumericZoomableValue>("shape-spacing");
			ElementPlacementMode = RenderingProperties.Get<ElementPlacementMode>("shape-mode");
			ElementOrientation = RenderingProperties.Get<ElementOrientation>("shape-orientation");
			Angle = RenderingProperties.Get<float>("angle");

			style.Set("fill-color", RenderingProperties.Get<int>("fill-color"));
			fillOpacity = RenderingProperties.Get<INumericZoomableValue>("fill-opacity");
			style.Set("fill-hatch", RenderingProperties.Get<HatchStyle>("fill-hatch"));
			style.Set("fill-hatch-color", RenderingProperties.Get<int>("fill-hatch-color"));
			fillHatchSecondColorOpacity = RenderingProperties.Get<INumericZoomableValue>("fill-hatch-opacity");
			style.Set("fill-texture-image", RenderingProperties.Get<ResourceLocation>("fill-texture"));

			borderWidth = RenderingProperties.Get<INumericZoomableValue>("line-width");
			style.Set("pen-color", RenderingProperties.Get<int>("line-color"));
			penOpacity = RenderingProperties.Get<INumericZoomableValue>("line-opacity");
			style.Set("line-style", RenderingProperties.Get<DashStyle>("line-style"));
			style.Set("line-join", RenderingProperties.Get<LineJoin>("line-join"));
		}

		public ShapeType ShapeType
		{
			get { return shapeType; }
			set { shapeType = value; }
		}

		public ShapeDefinition ShapeDefinition
		{
			get { return shapeDefinition; }
			set { shapeDefinition = value; }
		}

		public override void Paint(IMapRenderingContext context)
		{
			if (!IsVisibleInContext(context))
			{
				return;
			}

			UpdateAndApplyStyle(context);

			ConstructPlacements(context);
			if (ShapePlacements.Count > 0)
			{
				context.Painter.PaintShapes(paintOperation, ConstructShape(context), ShapePlacements);
			}
		}

		public override void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
		{
		}

		public override void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
		{
		}

		/// <summary>
		/// The clone gets its own copy of the style, so painting it does not change this
		/// element's zoom-dependent style values.
		/// </summary>
		public override IPaintableMapElement CloneElementForRendering()
		{
			ShapeElement clone = new ShapeElement(SymbolData);
			CopyToClone(clone);

			clone.style = style.CloneStyle();
			clone.shapeType = shapeType;
			clone.shapeDefinition = shapeDefinition;
			clone.aspectRatio = aspectRatio;
			clone.borderWidth = borderWidth;
			clone.fillOpacity = fillOpacity;
			clone.fillHatchSecondColorOpacity = fillHatchSecondColorOpacity;
			clone.penOpacity = penOpacity;

			return clone;
		}

		#region Private

		private readonly string groupName;
		private PaintStyling style;
		private PaintOperation paintOperation;
		private ShapeType shapeType = ShapeType.Circle;
		private ShapeDefinition shapeDefinition = ShapeDefinition.Empty;
		private INumericZoomableValue aspectRatio = new NumericZoomableValue(1);
		private INumericZoomableValue borderWidth = new NumericZoomableValue(3);
		private INumericZoomableValue fillOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue fillHatchSecondColorOpacity = new NumericZoomableValue(1);
		private INumericZoomableValue penOpacity = new NumericZoomableValue(1);

		/// <summary>
		/// Shape size uses reference value 20 and spacing 2, as a multiple of the size (like
		/// icons); the opacities are evaluated against 1.
		/// </summary>
		private void UpdateAndApplyStyle(IMapRenderingContext context)
		{
			context.SetReferenceValue(20);
			ActualSize = (float)ShapeSize.CalculateValue(context);

			context.SetReferenceValue(2);
			ActualSpacing = (float)(ShapeSpacing.CalculateValue(context) * ActualSize);

			context.SetReferenceValue(3);
			style.Set("pen-width", (float)borderWidth.CalculateValue(context));

			context.SetReferenceValue(1);
			style.Set("fill-opacity", (float)fillOpacity.CalculateValue(context));
			style.Set("fill-hatch-opacity", (float)fillHatchSecondColorOpacity.CalculateValue(context));
			style.Set("pen-opacity", (float)penOpacity.CalculateValue(context));

			context.Painter.BeginGroup(groupName, style);

			// The outline is drawn only when the line style is not None.
			bool showOutline = style.Get("line-style", DashStyle.Solid) != DashStyle.None;
			paintOperation = showOutline ? PaintOperation.FillAndDraw : PaintOperation.Fill;
		}

		/// <summary>
		/// Builds the shape around the origin with the actual size as its width; the painter moves
		/// and rotates it to each placement.
		/// </summary>
		private IShape ConstructShape(IMapRenderingContext context)
		{
			float size = ActualSize;
			float half = size / 2;

			switch (shapeType)
			{
				case ShapeType.Square:
					return new RectangleShape(-half, -half, size, size);

				case ShapeType.Circle:
					return new EllipseShape(0, 0, half, half);

				case ShapeType.Triangle:
					ShapeLineToCommand triangle = new ShapeLineToCommand();
					// Unit triangle with vertices on a radius-1 circle, scaled by half the size.
					triangle.AddPoint(0, 1);
					triangle.AddPoint(0.87f, -0.5f);
					triangle.AddPoint(-0.87f, -0.5f);
					return new CustomShape(half, half, triangle, new CloseShapeCommand());

				case ShapeType.Diamond:
					return new RectangleShape(-half, -half, size, size, 45);

				case ShapeType.Custom:
					// Custom shapes are normalized to the unit range by their largest coordinate,
					// and the aspect ratio stretches them vertically.
					float shapeScale = (float)shapeDefinition.ShapeBounds.MaxCoordinate;
					context.SetReferenceValue(1.0);
					float aRatio = (float)aspectRatio.CalculateValue(context);
					return new CustomShape(half / shapeScale, half * aRatio / shapeScale, shapeDefinition.Commands);

				default:
					throw new NotSupportedException();
			}
		}

		#endregion
	}
}
