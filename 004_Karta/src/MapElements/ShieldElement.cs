using System;
using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;

using Valtenor.Common.Props;

using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;
using Karta.Extensibility;

using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;

using Valtenor.MapProjections;

using Valtenor.Geometry;

using Valtenor.OsmLibrary.Properties;

using Karta.Painting;
using Karta.Painting.Shapes;
using Karta.MapElements.ShapeDefinitions;

namespace Karta.MapElements
{
	/// <summary>
	/// Represents the map element that can be shown as parts of a signpost,
	/// including the shield (the symbol) and the text label (optional).
	/// </summary>
	public class ShieldElement : PointTextElement
	{
		#region Variables

		/// <summary>
		/// Defines shield aspect ratio (width to height).
		/// </summary>
		private INumericZoomableValue aspectRatio = new NumericZoomableValue(1.0);

		/// <summary>
		/// Defines border width of the shield (in millimeters).
		/// The border is drawn using the current shield symbol's pen.
		/// </summary>
		private INumericZoomableValue borderWidth = new NumericZoomableValue(3);

		/// <summary>
		/// Defines the shield opacity (0 - 1).
		/// </summary>
		private INumericZoomableValue fillOpacity = new NumericZoomableValue(1.0);

		/// <summary>
		/// Defines the opacity (0 - 1) of the second color in fill hatch style.
		/// </summary>
		private INumericZoomableValue fillHatchSecondColorOpacity = new NumericZoomableValue(1.0);

		/// <summary>
		/// Defines the opacity (0 - 1) of the second color in line hatch style.
		/// </summary>
		private INumericZoomableValue lineHatchSecondColorOpacity = new NumericZoomableValue(1.0);

		/// <summary>
		/// Defines the opacity (0 - 1) of the contour line around the shield object (the border).
		/// </summary>
		private INumericZoomableValue penOpacity = new NumericZoomableValue(1.0);

		/// <summary>
		/// Defines the left padding of the shield (in millimeters) around the label text.
		/// The value is used only if <see cref="shieldResizeMode"/> is set to
		/// <see cref="ShieldResizeMode.Auto"/> or lower.
		/// The default value is 3mm.
		/// </summary>
		private INumericZoomableValue shieldPaddingLeft = new NumericZoomableValue(3);

		/// <summary>
		/// Defines the right padding of the shield (in millimeters) around the label text.
		/// The value is used only if <see cref="shieldResizeMode"/> is set to
		/// <see cref="ShieldResizeMode.Auto"/> or lower.
		/// The default value is 3mm.
		/// </summary>
		private INumericZoomableValue shieldPaddingRight = new NumericZoomableValue(3);

		/// <summary>
		/// Defines the top padding of the shield (in millimeters) around the label text.
		/// The value is used only if <see cref="shieldResizeMode"/> is set to
		/// <see cref="ShieldResizeMode.Auto"/> or lower.
		/// The default value is 3mm.
		/// </summary>
		private INumericZoomableValue shieldPaddingTop = new NumericZoomableValue(3);

		/// <summary>
		/// Defines the bottom padding of the shield (in millimeters) around the label text.
		/// The value is used only if <see cref="shieldResizeMode"/> is set to
		/// <see cref="ShieldResizeMode.Auto"/> or lower.
		/// The default value is 3mm.
		/// </summary>
		private INumericZoomableValue shieldPaddingBottom = new NumericZoomableValue(3);

		/// <summary>
		/// Defines the shape of the shield (when <see cref="ShapeType"/> is set to Custom
		/// shape).
		/// </summary>
		private ShapeDefinition shapeDefinition = ShapeDefinition.Empty;

		/// <summary>
		/// Defines the shape of the shield (circle, square etc.).
		/// The default value is Circle.
		/// </summary>
		private ShapeType shapeType = ShapeType.Circle;

		/// <summary>
		/// Determines the way shield is resized.
		/// </summary>
		private ShieldResizeMode shieldResizeMode;

		/// <summary>
		/// Defines the final size of the shield.
		/// </summary>
		private INumericZoomableValue shapeSize;

		/// <summary>
		/// Defines the actual size of the shield if <see cref="shieldResizeMode"/> is set to
		/// <see cref="ShieldResizeMode.Fixed"/> or lower (half the width/height).
		/// </summary>
		private float actualSizeHalf;

		/// <summary>
		/// The way shields' text is aligned (horizontal direction). The value
		/// is used only if <see cref="shieldResizeMode"/> is set to 
		/// <see cref="ShieldResizeMode.Auto"/> or lower.
		/// </summary>
		private Alignment textHAlign;

		/// <summary>
		/// The way shields' text is aligned (vertical direction). The value
		/// is used only if <see cref="shieldResizeMode"/> is set to 
		/// <see cref="ShieldResizeMode.Auto"/> or lower.
		/// </summary>
		private Alignment textVAlign;

		/// <summary>
		/// Defines the painting operation to use when drawing a shield.
		/// </summary>
		private PaintOperation paintOperation;

		#endregion Variables

		#region Constructors

		/// <summary>
		/// Creates a new <see cref="ShieldElement"/> instance from the given
		/// symbol data and with the given script engine.
		/// </summary>
		/// <param name="symbolData">The symbol that should be wrapped into an element.</param>
		/// <param name="scriptEngine">The script engine this element should bind to.</param>
		public ShieldElement(SymbolData symbolData, IPythonScriptEngine scriptEngine)
			:base(symbolData, scriptEngine)
		{
			// Group name is built with the invariant culture so the same feature always yields the
			// same group name regardless of the machine's locale.
			GroupName = String.Format(CultureInfo.InvariantCulture, "{0} (shield)", Feature.Name);

			// By default no outline is drawn around the shield shape.
			Style.Set("line-style", DashStyle.None);

			#region Text

			this.MaxTextWidth = this.RenderingProperties.Get<INumericZoomableValue>(
				"text-max-width");

			this.textHAlign = this.RenderingProperties.Get<Alignment>(
				"text-align-horizontal");

			this.textVAlign = this.RenderingProperties.Get<Alignment>(
				"text-align-vertical");

			this.Orientation = this.RenderingProperties.Get<ElementOrientation>(
				"text-orientation");

			#endregion Text

			#region Shape and pen

			// Shape's propeties
			this.ShapeDefinition = this.RenderingProperties.Get<ShapeDefinition>("shape-def");
			this.ShapeType = this.RenderingProperties.Get<ShapeType>("shape");

			// Pen's properties.
			this.BorderWidth = this.RenderingProperties.Get<NumericZoomableValue>("line-width");
 
			#endregion Shape and pen

			#region Brush

			// Brush's properties.

			Style.Set("fill-color", RenderingProperties.Get<int>(
				"fill-color"));

			this.FillOpacity = this.RenderingProperties.Get<INumericZoomableValue>(
				"fill-opacity");

			Style.Set("fill-hatch", RenderingProperties.Get<HatchStyle>(
				"fill-hatch"));

			Style.Set("fill-hatch-color", RenderingProperties.Get<int>(
				"fill-hatch-color"));

			this.FillHatchSecondColorOpacity = this.RenderingProperties.Get<INumericZoomableValue>(
				"fill-hatch-opacity");

			Style.Set("fill-texture-image", this.RenderingProperties.Get<ResourceLocation>(
				"fill-texture"));

			#endregion Brush

			#region Pen

			// Pen's properties

			Style.Set("pen-color", RenderingProperties.Get<int>(
				"line-color"));

			this.PenOpacity = this.RenderingProperties.Get<INumericZoomableValue>(
				"line-opacity");

			Style.Set("line-style", RenderingProperties.Get<DashStyle>(
				"line-style"));

			Style.Set("line-hatch", RenderingProperties.Get<HatchStyle>(
				"line-hatch"));

			Style.Set("line-hatch-color", RenderingProperties.Get<int>(
				"line-hatch-color"));

			this.lineHatchSecondColorOpacity = this.RenderingProperties.Get<INumericZoomableValue>(
				"line-hatch-opacity");

			Style.Set("line-join", RenderingProperties.Get<LineJoin>(
				"line-join"));

			Style.Set("line-start-cap", RenderingProperties.Get<LineCap>(
				"line-start-cap"));

			Style.Set("line-end-cap", RenderingProperties.Get<LineCap>(
				"line-end-cap"));

			#endregion Pen

			#region Shield

			this.shieldPaddingBottom = this.RenderingProperties.Get<INumericZoomableValue>(
				"shield-padding-bottom");

			this.shieldPaddingLeft = this.RenderingProperties.Get<INumericZoomableValue>(
				"shield-padding-left");

			this.shieldPaddingRight = this.RenderingProperties.Get<INumericZoomableValue>(
				"shield-padding-right");

			this.shieldPaddingTop = this.RenderingProperties.Get<INumericZoomableValue>(
				"shield-padding-top");

			this.shieldResizeMode = this.RenderingProperties.Get<ShieldResizeMode>(
				"shield-resize-mode");

			this.shapeSize = this.RenderingProperties.Get<INumericZoomableValue>(
				"shape-size");

			this.aspectRatio = this.RenderingProperties.Get<INumericZoomableValue>(
				"shape-aspect");

			#endregion Shield
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets a <see cref="INumericZoomableValue"/> that defines
		/// the shield(symbol)'s borders width.
		/// </summary>
		public INumericZoomableValue BorderWidth
		{
			get { return this.borderWidth; }

			set { this.borderWidth = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="INumericZoomableValue"/> that defines the
		/// opacity (0 - 1) of the shield (symbol).
		/// </summary>
		public INumericZoomableValue FillOpacity
		{
			get { return this.fillOpacity; }

			set { this.fillOpacity = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="INumericZoomableValue"/> that defines the
		/// opacity (0 - 1) of the second color in fill hatch style of the shield (symbol).
		/// </summary>
		public INumericZoomableValue FillHatchSecondColorOpacity
		{
			get { return this.fillHatchSecondColorOpacity; }

			set { this.fillHatchSecondColorOpacity = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="INumericZoomableValue"/> that defines the
		/// opacity (0 - 1) of the current pen (border surrounding shield's shape).
		/// </summary>
		public INumericZoomableValue PenOpacity
		{
			get { return this.penOpacity; }

			set { this.penOpacity = value; }
		}

		/// <summary>
		/// Retrieves whether the label is shown along with a shield, so
		/// that its position can be adapted accordingly (it is behind
		/// or before the shield).
		/// </summary>
		public override bool NeedsPaintingShields
		{
			get { return true; }
		}

		/// <summary>
		/// Gets or sets the definition of the shield's shape (used when it is set to <see cref="ShapeType.Custom"/>.
		/// </summary>
		public ShapeDefinition ShapeDefinition
		{
			get { return this.shapeDefinition; }
			set { this.shapeDefinition = value; }
		}

		/// <summary>
		/// Gets or sets the shape definition type
		/// (the exact shape's geometry is defined with <see cref="ShapeDefinition"/>.
		/// </summary>
		public ShapeType ShapeType
		{
			get { return this.shapeType; }
			set { this.shapeType = value; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Sets up the given map rendering context for the shield painting operations.
		/// </summary>
		/// <param name="context">The map rendering context to update and set.</param>
		protected override void UpdateAndSetStyle(IMapRenderingContext context)
		{
			// Border width is evaluated before the reference value is reset, so it is computed
			// against whatever reference the context currently holds.
			float penWidth = (float)this.borderWidth.CalculateValue(context);
			Style.Set("pen-width", penWidth);

			// Opacities are evaluated against a reference value of 1.0, so a relative opacity
			// setting scales against the 0 - 1 range rather than against the pen width just
			// computed.
			context.SetReferenceValue(1.0);

			Style.Set("fill-opacity", (float)this.fillOpacity.CalculateValue(context));
			Style.Set("fill-hatch-opacity", (float)this.fillHatchSecondColorOpacity.CalculateValue(context));
			Style.Set("line-hatch-opacity", (float)this.lineHatchSecondColorOpacity.CalculateValue(context));
			Style.Set("pen-opacity", (float)this.penOpacity.CalculateValue(context));

			// Outline is drawn only when a line style other than None is set; the constructor
			// first sets None and then overwrites it from the rendering properties, so a missing
			// rule value leaves the shield fill-only.
			bool showOutline = Style.Get("line-style", DashStyle.Solid) != DashStyle.None;
			// The operation is chosen here, before PaintShield runs, so PaintShield relies on
			// UpdateAndSetStyle having been called first for the current element.
			paintOperation = showOutline ? PaintOperation.FillAndDraw : PaintOperation.Fill;

			base.UpdateAndSetStyle(context);
		}

 		/// <summary>
		/// A method which is called to paint the map element with a shield before
		/// the label is painted.
		/// </summary>
		/// <param name="context">The map rendering context.</param>
		/// <param name="text">The element's (label) text used for shield size calculations.</param>
		/// <param name="viewX">The basis x position in view coordinates.</param>
		/// <param name="viewY">The basis y position in view coordinates.</param>
		protected override void PaintShield(IMapRenderingContext context,
			string text, float viewX, float viewY)
		{
			Bounds2 shieldBounds;

			// Fixed and None both give a square box of the configured shape size centred on the
			// view point; the label text is ignored for sizing.
			if (this.shieldResizeMode == ShieldResizeMode.Fixed || this.shieldResizeMode == ShieldResizeMode.None)
			{
				// Fixed shield size, independent of the label text.
				context.SetReferenceValue(20.0);
				float shapeSize = (float)this.shapeSize.CalculateValue(context);
				// Stored in a field because the Custom shape case in ConstructShieldShape reads
				// it; the field is only refreshed on this branch.
				this.actualSizeHalf = shapeSize / 2.0f;

				shieldBounds = new Bounds2(viewX - this.actualSizeHalf,
					viewY - this.actualSizeHalf, viewX + this.actualSizeHalf,
					viewY + this.actualSizeHalf);
			}
			else
			{
				// Not fixed shield size, calculate as needed per element...
				shieldBounds = context.TextFormatter.MeasureText(text, viewX, viewY,
					this.ActualMaxTextWidth, this.textHAlign, this.textVAlign);

				// Horizontal paddings are relative to the text width and vertical paddings to the
				// text height, so a relative padding of 0.1 on text 50 wide adds 5 on each side.
				context.SetReferenceValue(shieldBounds.DeltaX);
				double paddingLeft = this.shieldPaddingLeft.CalculateValue(context);
				double paddingRight = this.shieldPaddingRight.CalculateValue(context);
				context.SetReferenceValue(shieldBounds.DeltaY);
				double paddingTop = this.shieldPaddingTop.CalculateValue(context);
				double paddingBottom = this.shieldPaddingBottom.CalculateValue(context);
				
				// Inflate takes left, top, right, bottom in that order, matching the padding
				// variables above.
				shieldBounds = shieldBounds.Inflate(paddingLeft, paddingTop, paddingRight, paddingBottom);
			}

			// The shape is built around the origin and then moved to this centre, so uneven
			// padding shifts the shield off the text anchor point.
			PointD2 shieldCenter = shieldBounds.Center;
			// draw shape
			IShape shape = this.ConstructShieldShape(shieldBounds, context);

			ShapePlacement placement =
				new ShapePlacement((float)shieldCenter.X, (float)shieldCenter.Y);

			context.Painter.PaintShapes(this.paintOperation, shape, new[] { placement });
		}

		/// <summary>
		/// Constructs the shield's shape.
		/// </summary>
		/// <param name="shieldBounds">The final shield's boundary calculated
		/// during the shield painting for this element or for all elements in
		/// the spec.</param>
		/// <param name="context">The current evaluation context.</param>
		/// <returns>The built shape.</returns>
		private IShape ConstructShieldShape(Bounds2 shieldBounds, IZoomValueEvaluationContext context)
		{
			float width = (float)shieldBounds.DeltaX;
			float height = (float)shieldBounds.DeltaY;

			if (this.shieldResizeMode == ShieldResizeMode.Aspect)
			{
				// Aspect mode makes the shield square using the larger side; for example text
				// bounds of 40 x 12 become a 40 x 40 shape.
				width = height = Math.Max(width, height);
			}

			IShape shape;

			switch (shapeType)
			{
				case ShapeType.Square:
					// Rectangle is given by its top-left corner relative to the centre, so it
					// spans -width/2 to +width/2.
					shape = new RectangleShape(-width / 2, -height / 2, width, height);
					break;

				case ShapeType.Circle:
					// Ellipse takes radii, hence half of the width and height.
					shape = new EllipseShape(0, 0, width / 2, height / 2);
					break;
					
				case ShapeType.Triangle:
					ShapeLineToCommand triangleLines = new ShapeLineToCommand();
					// Unit triangle with vertices on a radius-1 circle (0.87 approximates the sine
					// of 60 degrees); it is then scaled by half the width and height.
					triangleLines.AddPoint(0, 1);
					triangleLines.AddPoint(0.87f, -0.5f);
					triangleLines.AddPoint(-0.87f, -0.5f);

					CloseShapeCommand closeCommand = new CloseShapeCommand();

					shape = new CustomShape(width / 2, height / 2, new IShapeDefinitionCommand[] { triangleLines, closeCommand });
 					break;

				case ShapeType.Diamond:
					// Same rectangle rotated by 45 degrees, so its corners reach beyond the width
					// and height of the bounds.
					shape = new RectangleShape(-width / 2, -height / 2, width, height, 45);
					break;

				case ShapeType.Custom:
					// we need normalized width and height in 0-1 range so we adapt it like this
					float shapeScale = (float)shapeDefinition.ShapeBounds.MaxCoordinate;

					if (this.shieldResizeMode == ShieldResizeMode.Fixed
						|| this.shieldResizeMode == ShieldResizeMode.None)
					{
						context.SetReferenceValue(1.0);
						// Aspect ratio is evaluated against 1.0 and only stretches the vertical
						// size of custom shapes in fixed modes.
						float aRatio = (float)this.aspectRatio.CalculateValue(context);

						shape = new CustomShape(this.actualSizeHalf / shapeScale,
							this.actualSizeHalf * aRatio / shapeScale,
							this.shapeDefinition.Commands);
					}
					else // auto mode
					{
						// In Auto and Aspect modes the custom shape takes its size from the
						// measured (or squared) text bounds instead of shape-size.
						shape = new CustomShape(width / 2 / shapeScale,
							height / 2 / shapeScale,
							this.shapeDefinition.Commands);
					}
					break;

				default:
					// Any shape type not listed above is rejected at paint time rather than
					// silently skipped.
					throw new NotSupportedException();
			}

			return shape;
		}

		#endregion Methods
	} // class ShieldElement
} // namespace
