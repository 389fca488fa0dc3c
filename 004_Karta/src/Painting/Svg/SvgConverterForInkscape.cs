/*
 * Turns a map paint document, made of reusable templates and of layers holding groups of drawing
 * commands, into an SVG object tree. ConvertToSvg stores the document and settings in fields and
 * resets the per-run state. It then builds the root element and clip definition, turns templates
 * into symbols and layers and groups into nested layer-flagged g elements, adds a frame, and
 * finally writes the collected defs and optimizes the tree. SetGroupStyle records the group's
 * style in currentStyle, which the shape, outline and text handlers read later, so each group's
 * style must be applied before its commands run. Every document coordinate is multiplied by
 * settings.RenderingScale, and virtual hooks let subclasses change clipping, grouping, image and
 * shape handling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Cartography;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Caching;
using Valtenor.Geometry;
using Karta.Painting.Svg.SvgDom;
using Karta.Painting.Gdi;
using Karta.Painting.DocPainting;
using Karta.Painting.Shapes;
using Karta.Painting.DocPainting.Commands;
using Karta.RenderingRules.PropertyTypes;

namespace Karta.Painting.Svg
{
	/// <summary>
	/// Converts a MapPaintDocument to SVG suitable for Inkscape.
	/// </summary>
	public class SvgConverterForInkscape : ISvgConverterForInkscape
	{
		/// <summary>
		/// Only read in BuildRootElement, to put the application version into the root description.
		/// </summary>
		private readonly IApplicationInfo applicationInfo;
		/// <summary>
		/// The svgDoc, doc and settings fields hold the state of one conversion; each ConvertToSvg
		/// call overwrites them, so one instance handles one conversion at a time.
		/// </summary>
		private SvgDocument svgDoc;
		private MapPaintDocument doc;
		private SvgGeneratorSettings settings;
		private readonly GdiImageIconResourcePolicy iconResourcePolicy;
		private readonly IResourceFetcher resourceFetcher;
		/// <summary>
		/// Style of the group whose commands are being processed, assigned in SetGroupStyle.
		/// Initialize does not reset it, so while templates are processed (before any group) it
		/// still holds its previous value, which is null on a fresh instance.
		/// </summary>
		private PaintStyling currentStyle;
		private readonly ISvgTextRenderer textRenderer;
		private readonly IExternalImagesMapping externalImagesMapping;
		private SvgDocumentBuilder svgDocBuilder;
		/// <summary>
		/// Maps the icon policy's memory cache key of a texture image to the id of the pattern
		/// already emitted for it, so repeated texture fills share one def. Initialize clears it,
		/// because each run creates a new builder and earlier ids would point to defs that are not
		/// in the new document.
		/// </summary>
		private Dictionary<string, string> cachedPatternElementIds = new Dictionary<string, string>();

		/// <summary>
		/// Only stores collaborators; the document, settings and builder are created per call in
		/// ConvertToSvg.
		/// </summary>
		public SvgConverterForInkscape(IApplicationInfo applicationInfo, GdiImageIconResourcePolicy iconResourcePolicy, IResourceFetcher resourceFetcher, ISvgTextRenderer textRenderer, IExternalImagesMapping externalImagesMapping)
		{
			this.applicationInfo = applicationInfo;
			this.iconResourcePolicy = iconResourcePolicy;
			this.resourceFetcher = resourceFetcher;
			this.textRenderer = textRenderer;
			this.externalImagesMapping = externalImagesMapping;
		}

		/// <summary>
		/// Gets the instance of serialized document.
		/// </summary>
		/// <value>The serialized document.</value>
		protected SvgDocument SvgDoc
		{
			get { return this.svgDoc; }
		}

		/// <summary>
		/// Gets the current <see cref="MapPaintDocument"/>.
		/// </summary>
		/// <value>The doc.</value>
		protected MapPaintDocument Doc
		{
			get { return this.doc; }
		}

		/// <summary>
		/// Converts the specified document to SVG.
		/// </summary>
		/// <param name="doc">The document to convert to SVG.</param>
		/// <param name="settings">Generator settings.</param>
		/// <returns>The SVG document.</returns>
		public ISvgDocument ConvertToSvg(MapPaintDocument doc, SvgGeneratorSettings settings)
		{
			// Document and settings must be stored before Initialize, which reads ViewBounds and
			// the settings to create the builder.
			this.doc = doc;
			this.settings = settings;
			this.Initialize();
			// The root must exist before layers and the frame are added, because
			// AddElementToMapGroup appends to RootElement by default.
			this.svgDoc.RootElement = this.BuildRootElement();
			this.BuildMapClippingRectangle();
			this.PrepareMapGroup();
			// Templates go first so that ProcessApplyTemplateCommand can find their symbols
			// through HasSymbol. The frame comes after the layers so it is painted on top, and
			// finalization comes last because it writes defs gathered by every earlier step.
			this.ProcessTemplates();
			this.ProcessLayers();
			this.AddMapFrame();
			this.FinalizeDocument();
			return this.svgDoc;
		}

		/// <summary>
		/// Gets a value indicating whether the clip path element should be rendered in the root of the SVG document.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if clip path should be rendered in the root; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool RenderClipPathInSvgDocRoot
		{
			// When true, BuildRootElement clips the whole root to the rectangle defined in
			// BuildMapClippingRectangle.
			get { return true; }
		}

		/// <summary>
		/// Lists external images used in the document.
		/// </summary>
		/// <returns>A list with key/value pairs with source and destination external image paths.</returns>
		public IList<KeyValuePair<string, string>> ListExternalImagesUsed()
		{
			// Pairs each source path known to the mapping with its destination path. This
			// converter records images only through MapExternalImage, which it calls only when
			// MakeExternalImageReferencesLocal is set.
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			foreach (string externalImage in this.externalImagesMapping.ExternalImagesUsed)
			{
				list.Add(new KeyValuePair<string, string>(externalImage, this.externalImagesMapping.GetMappingDestinationFullPath(externalImage)));
			}
			return list;
		}

		/// <summary>
		/// Gets the settings of the current painting in progress.
		/// </summary>
		/// <value>The settings.</value>
		protected SvgGeneratorSettings Settings
		{
			get { return this.settings; }
		}

		/// <summary>
		/// Gets the preconfigured SVG document builder.
		/// </summary>
		/// <value>The SVG document builder.</value>
		protected SvgDocumentBuilder SvgDocBuilder
		{
			get { return this.svgDocBuilder; }
		}

		/// <summary>
		/// Gets a value indicating whether this converter should not create any SVG symbols to render text.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if text symbols should not be created; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool TextSymbolsNotSupported
		{
			// Passed to the text renderer in Initialize; subclasses return true to stop it
			// creating text symbols.
			get { return false; }
		}

		/// <summary>
		/// Builds a fresh document and builder for this run and re-initializes the text renderer
		/// and the image mapping, since all of them keep state from the previous run.
		/// </summary>
		protected virtual void Initialize()
		{
			this.svgDoc = new SvgDocument();
			this.cachedPatternElementIds.Clear();
			this.svgDocBuilder = new SvgDocumentBuilder(this.settings, this.doc.ViewBounds);
			this.textRenderer.Initialize(this.svgDocBuilder, this.settings, this.TextSymbolsNotSupported);
			this.externalImagesMapping.Initialize(this.settings.ExternalImagesDestinationDir);
		}

		/// <summary>
		/// The id "MapClipRectangle" must match the url used in BuildRootElement. The rectangle is
		/// in scaled units: with ViewBounds MinX 100 and DeltaX 500 at scale 2, x is 200 and width
		/// 1000.
		/// </summary>
		protected virtual void BuildMapClippingRectangle()
		{
			SvgClipPathElement clipPathElement = new SvgClipPathElement();
			clipPathElement.Id = "MapClipRectangle";
			clipPathElement.ClipPathUnits = "userSpaceOnUse";
			this.svgDocBuilder.AddDef(clipPathElement);
			SvgRectElement rect = new SvgRectElement();
			rect.X = new SvgLength(this.doc.ViewBounds.MinX * this.settings.RenderingScale);
			rect.Y = new SvgLength(this.doc.ViewBounds.MinY * this.settings.RenderingScale);
			rect.Width = new SvgLength(this.doc.ViewBounds.DeltaX * this.settings.RenderingScale);
			rect.Height = new SvgLength(this.doc.ViewBounds.DeltaY * this.settings.RenderingScale);
			clipPathElement.AddChildElement(rect);
		}

		/// <summary>
		/// Hook, empty by default. Subclasses can create a container here and redirect
		/// AddElementToMapGroup to it.
		/// </summary>
		protected virtual void PrepareMapGroup()
		{
		}

		/// <summary>
		/// Used for every layer and for the frame; by default they become direct children of the
		/// root.
		/// </summary>
		protected virtual void AddElementToMapGroup(ISvgElement element)
		{
			this.svgDoc.RootElement.AddChildElement(element);
		}

		/// <summary>
		/// Commands are converted in sequence, so their order becomes SVG document order and later
		/// commands paint over earlier ones.
		/// </summary>
		protected void ProcessCommands(IEnumerable<IMapPaintDocCommand> commands, ISvgElementContainer svgContainer)
		{
			// process commands
			foreach (IMapPaintDocCommand command in commands)
			{
				this.ProcessCommand(command, svgContainer);
			}
		}

		protected virtual void ProcessApplyTemplateCommand(ApplyTemplateCommand command, ISvgElementContainer svgContainer)
		{
			// ProcessTemplate drops templates that produced no elements, so this check avoids a
			// use element pointing at a symbol that was never defined.
			if (this.svgDocBuilder.HasSymbol(command.TemplateId))
			{
				SvgUseElement useElement = SvgDocumentBuilder.CreateUseElement(command.TemplateId);
				svgContainer.AddChildElement(useElement);
			}
		}

		protected virtual void ProcessIconCommand(IconCommand command, ISvgElementContainer svgContainer)
		{
			// An icon with no location, a failed fetch, or an icon with no image produces no
			// output and no error.
			if ( string.IsNullOrEmpty(command.ImageLocation) )
			{
				return;
			}
			ResourceData imageData = this.iconResourcePolicy.CreateResourceData(command.ImageLocation);
			using (IGdiImageIcon icon = this.resourceFetcher.FetchResource<IGdiImageIcon>(imageData, this.iconResourcePolicy))
			{
				if ( icon == null )
				{
					return;
				}
				if ( icon.IconImage == null )
				{
					return;
				}
				// Height keeps the image's aspect ratio: a width of 20 on a 40x30 image gives 20 /
				// 40 * 30 = 15.
				float svgIconWidth = command.Width;
				float svgIconHeight = svgIconWidth / icon.IconImage.Width * icon.IconImage.Height;
				float renderingScale = this.settings.RenderingScale;
				SvgImageElement svgImageElement = new SvgImageElement();
				svgImageElement.Id = this.svgDocBuilder.GetNewSymbolId("icon");
				foreach (ShapePlacement placement in command.Placements)
				{
					float x = placement.X;
					float y = placement.Y;
					float svgX = 0f;
					// Center alignment at x = 100 with width 20 gives 90; Near keeps 100; Far
					// gives 80. Any other value leaves 0.
					switch ( command.HorizontalAlignment )
					{
						case Alignment.Center:
							svgX = x - svgIconWidth / 2;
							break;
						case Alignment.Near:
							svgX = x;
							break;
						case Alignment.Far:
							svgX = x - svgIconWidth;
							break;
					}
					float svgY = 0f;
					switch ( command.VerticalAlignment )
					{
						case Alignment.Center:
							svgY = y - svgIconHeight / 2;
							break;
						case Alignment.Near:
							svgY = y;
							break;
						case Alignment.Far:
							svgY = y - svgIconHeight;
							break;
					}
					// Called once per placement rather than once overall, so an override that must
					// run only once has to guard itself.
					this.OnFirstImageUse(svgContainer);
					// Every placement reuses the single image def through a use element, so the
					// PNG is embedded once however many placements there are.
					SvgUseElement svgUseElement = SvgDocumentBuilder.CreateUseElement(svgImageElement.Id);
					svgUseElement.Viewport = new SvgRectElement();
					svgUseElement.Viewport.Width = new SvgLength(svgIconWidth * renderingScale);
					svgUseElement.Viewport.Height = new SvgLength(svgIconHeight * renderingScale);
					svgUseElement.AddTranslate(svgX * renderingScale, svgY * renderingScale);
					double angle = this.svgDocBuilder.RoundDouble(placement.Rotation);
					svgUseElement.AddRotate(angle);
					svgContainer.AddChildElement(svgUseElement);
				}
				// The def is added after the loop, and it is still added when there are no
				// placements.
				svgImageElement.Viewport = new SvgRectElement();
				svgImageElement.Viewport.Width = new SvgLength(svgIconWidth * renderingScale);
				svgImageElement.Viewport.Height = new SvgLength(svgIconHeight * renderingScale);
				// The PNG must be taken inside the using block, because the icon is disposed when
				// the block ends.
				svgImageElement.EmbedImage("png", icon.Convert(ImageFormat.Png));
				this.svgDocBuilder.AddDef(svgImageElement);
			}
		}

		protected virtual void OnFirstImageUse(ISvgElementContainer svgContainer)
		{
		}

		/// <summary>
		/// The template's own id becomes the symbol id, which is what ApplyTemplateCommand later
		/// references.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "template")]
		protected virtual void ProcessTemplate(MapPaintTemplate template)
		{
			SvgSymbolElement symbolElement = SvgDocumentBuilder.CreateNewSymbolElement(template.TemplateId);
			this.ProcessCommands(template.ListCommands(), symbolElement);
			// only add symbol if it contains at least one element
			if ( symbolElement.Children.Count > 0 )
			{
				this.svgDocBuilder.AddDef(symbolElement);
			}
		}

		/// <summary>
		/// The style is recorded in currentStyle before anything else so the commands processed
		/// after it in ProcessGroup see this group's style.
		/// </summary>
		protected void SetGroupStyle(ISvgGElement svgGroup, PaintStyling style)
		{
			this.currentStyle = style;
			svgGroup.Style = new CssStyleDeclaration();
			HatchStyle hatchStyle = style.Get<HatchStyle>("fill-hatch", HatchStyle.Solid);
			if (hatchStyle == HatchStyle.Solid)
			{
				bool colorFill = true;
				if (!string.IsNullOrEmpty(style.Get<ResourceLocation>("fill-texture-image", ResourceLocation.Empty).Location))
				{
					// texture fill
					string bitmapPatternId = this.CreateTexturedBrush(style);
					// If the texture cannot be loaded, colorFill stays true and the plain fill
					// color is used instead.
					if (bitmapPatternId != null)
					{
						string bitmapFillValue = string.Format(CultureInfo.InvariantCulture, "url(#{0})", bitmapPatternId);
						svgGroup.Style.SetProperty("fill", bitmapFillValue);
						colorFill = false;
					}
				}
				// color fill
				int fillColor = style.Get<int>("fill-color", 0);
				// A fill color of 0 writes no fill property at all.
				if (colorFill && fillColor != 0)
				{
					svgGroup.Style.SetProperty("fill", SvgDocumentBuilder.ToHtmlColor(fillColor));
				}
				// Fill opacity is handled here even when the fill came from a texture pattern.
				this.SetOpacity(svgGroup, "fill-opacity", style.Get<float>("fill-opacity", 1.0f));
			}
			else
			{
				// hatch fill
				this.SetHatchedBrush(svgGroup, style);
			}
			// dash pattern
			SetDashStyle(style.Get<float>("pen-width", 1.0f), style.Get<DashStyle>("line-style", DashStyle.Solid), style.Get<float[]>("line-dashes", new float[0]), svgGroup.Style, this.settings.RenderingScale, this.svgDocBuilder.DecimalValueFormat);
			// pen line join
			LineJoin lineJoin = style.Get<LineJoin>("line-join", LineJoin.Miter);
			// Miter is the SVG default, so it is left out; other values are written as their
			// lowercased enum name.
			if (lineJoin != LineJoin.Miter)
			{
				svgGroup.Style.SetProperty("stroke-linejoin", lineJoin.ToString().ToLowerInvariant());
			}
			// pen line cap
			string lineCap = null;
			// Only the start cap is read. Round and Square map to SVG values, and anything else
			// writes no property.
			switch ( style.Get<LineCap>("line-start-cap", LineCap.None) )
			{
				case LineCap.Round:
					lineCap = "round";
					break;
				case LineCap.Square:
					lineCap = "square";
					break;
			}
			if (lineCap != null)
			{
				svgGroup.Style.SetProperty("stroke-linecap", lineCap);
			}
			// pen color
			svgGroup.Style.SetProperty("stroke", SvgDocumentBuilder.ToHtmlColor(style.Get<int>("pen-color", 0)));
			// pen opacity
			this.SetOpacity(svgGroup, "stroke-opacity", style.Get<float>("pen-opacity", 1.0f));
			// pen width
			float width = style.Get<float>("pen-width", 1.0f) * this.settings.RenderingScale;
			// One is the SVG default width. For example, pen-width 0.5 at scale 2 gives 1, which
			// is omitted.
			if (!width.AlmostEquals(1f))
			{
				// set stroke-width only if it's not equal to one
				svgGroup.Style.SetProperty("stroke-width", width, this.svgDocBuilder.DecimalValueFormat);
			}
		}

		/// <summary>
		/// Hook, empty by default. It gets each shape's bounds before the use element is
		/// positioned.
		/// </summary>
		protected virtual void UpdateUseElementForShape(SvgUseElement useElement, Bounds2 shapeBounds)
		{
		}

		/// <summary>
		/// Creates and partially sets up the SVG root element.
		/// </summary>
		/// <returns>Root element.</returns>
		private SvgSvgElement BuildRootElement()
		{
			// The viewport starts at 0,0 and has the scaled size of the view bounds; the clip
			// rectangle instead starts at the scaled MinX and MinY.
			SvgSvgElement rootElement = new SvgSvgElement();
			rootElement.Viewport = new SvgRectElement();
			rootElement.Viewport.X = new SvgLength(0);
			rootElement.Viewport.Y = new SvgLength(0);
			rootElement.Viewport.Width = new SvgLength(this.doc.ViewBounds.DeltaX * this.settings.RenderingScale);
			rootElement.Viewport.Height = new SvgLength(this.doc.ViewBounds.DeltaY * this.settings.RenderingScale);
			rootElement.Style = new CssStyleDeclaration();
			// clip graphics that fall outside the main rendering box area
			rootElement.Style.SetProperty("overflow", "hidden");
			rootElement.Style.SetProperty("text-rendering", "optimizeLegibility");
			// The url must match the id given in BuildMapClippingRectangle.
			if (this.RenderClipPathInSvgDocRoot)
			{
				rootElement.ClipPath = "url(#MapClipRectangle)";
			}
			rootElement.Title = new SvgTitleElement("Map Generated Using Maperitive (http://maperitive.example)");
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(CultureInfo.InvariantCulture, "Map Generator: Maperitive v{0} by John Example", this.applicationInfo.AppVersionString);
			sb.AppendLine();
			// The description records the local time at which the document was generated.
			sb.AppendFormat(CultureInfo.InvariantCulture, "Time: {0}", DateTime.Now);
			sb.AppendLine();
			rootElement.Description = new SvgDescElement(sb.ToString());
			return rootElement;
		}

		private void FinalizeDocument()
		{
			// Defs are written into the document first, so the optimizer works on the complete
			// tree.
			this.svgDocBuilder.FinalizeDefs(this.svgDoc);
			SvgDocumentOptimizer optimizer = new SvgDocumentOptimizer();
			optimizer.OptimizeSvgDocument(this.svgDoc);
		}

		/// <summary>
		/// The frame has its own layer, added after all map layers so it paints last. Its stroke
		/// width of 2 is fixed and not multiplied by RenderingScale.
		/// </summary>
		private void AddMapFrame()
		{
			float renderingScale = this.settings.RenderingScale;
			SvgGElement mapFrameLayer = new SvgGElement();
			mapFrameLayer.Id = this.svgDocBuilder.GetUniqueId("Map frame");
			mapFrameLayer.LayerLabel = "Map frame";
			mapFrameLayer.IsLayer = true;
			this.AddElementToMapGroup(mapFrameLayer);
			SvgRectElement frameElement = new SvgRectElement();
			frameElement.X = new SvgLength(this.doc.ViewBounds.MinX * renderingScale);
			frameElement.Y = new SvgLength(this.doc.ViewBounds.MinY * renderingScale);
			frameElement.Width = new SvgLength(this.doc.ViewBounds.DeltaX * renderingScale);
			frameElement.Height = new SvgLength(this.doc.ViewBounds.DeltaY * renderingScale);
			frameElement.Style = new CssStyleDeclaration();
			frameElement.Style.SetProperty("stroke", "black");
			frameElement.Style.SetProperty("stroke-width", "2");
			frameElement.Style.SetProperty("fill", "none");
			mapFrameLayer.AddChildElement(frameElement);
		}

		private void ProcessTemplates()
		{
			// process templates
			foreach (MapPaintTemplate template in this.doc.ListTemplates())
			{
				this.ProcessTemplate(template);
			}
		}

		private void ProcessLayers()
		{
			// process layers
			foreach (MapPaintLayer layer in this.doc.Layers)
			{
				this.ProcessLayer(layer);
			}
		}

		/// <summary>
		/// A layer without a name gets no id or label but is still flagged as a layer. GetUniqueId
		/// is used so that repeated names do not produce duplicate ids.
		/// </summary>
		private void ProcessLayer(MapPaintLayer layer)
		{
			SvgGElement svgLayer = new SvgGElement();
			if ( layer.LayerName != null )
			{
				svgLayer.Id = this.svgDocBuilder.GetUniqueId(layer.LayerName);
				svgLayer.LayerLabel = layer.LayerName;
			}
			svgLayer.IsLayer = true;
			this.AddElementToMapGroup(svgLayer);
			foreach ( MapPaintGroup group in layer.Groups )
			{
				this.ProcessGroup(group, svgLayer);
			}
		}

		/// <summary>
		/// Groups become sub-layers inside their layer. The style is set before the commands
		/// because they read currentStyle.
		/// </summary>
		private void ProcessGroup(MapPaintGroup group, ISvgGElement svgLayer)
		{
			SvgGElement svgGroup = new SvgGElement();
			if ( group.GroupName != null )
			{
				svgGroup.Id = this.svgDocBuilder.GetUniqueId(group.GroupName);
				svgGroup.LayerLabel = group.GroupName;
			}
			svgGroup.IsLayer = true;
			svgLayer.AddChildElement(svgGroup);
			this.SetGroupStyle(svgGroup, group.Style);
			this.ProcessCommands(group.ListCommands(), svgGroup);
		}

		/// <summary>
		/// Dash lengths are multiples of the pen width, then scaled. For Dash with pen width 2 at
		/// scale 1.5, {6, 2} becomes "9,3", formatted with the given decimal format. Solid and any
		/// unlisted style leave array null and write nothing. Custom with an empty array writes an
		/// empty stroke-dasharray.
		/// </summary>
		static public void SetDashStyle(float penWidth, DashStyle lineDashStyle, float[] lineDashes, ICssStyleDeclaration style, float renderingScale, string decimalValueFormat)
		{
			double[] array = null;
			double p = penWidth;
			switch (lineDashStyle)
			{
				case DashStyle.Dash:
					array = new double[]{3 * p, p};
					break;
				case DashStyle.DashLong:
					array = new double[]{6 * p, 6 * p};
					break;
				case DashStyle.DashDot:
					array = new double[]{3 * p, p, p, p};
					break;
				case DashStyle.DashDotDot:
					array = new double[]{3 * p, p, p, p, p, p};
					break;
				case DashStyle.Dot:
					array = new double[]{p, p};
					break;
				case DashStyle.Dash8To2:
					array = new double[]{8 * p, 2 * p};
					break;
				case DashStyle.Dash10To2:
					array = new double[]{10 * p, 2 * p};
					break;
				case DashStyle.Custom:
					array = new double[lineDashes.Length];
					for (int i = 0; i < lineDashes.Length; i++)
					{
						array[i] = lineDashes[i] * p;
					}
					break;
			}
			if (array != null)
			{
				StringBuilder dashesSb = new StringBuilder();
				foreach (double value in array)
				{
					if (dashesSb.Length > 0)
					{
						dashesSb.Append(',');
					}
					dashesSb.Append((value * renderingScale).ToString(decimalValueFormat, CultureInfo.InvariantCulture));
				}
				style.SetProperty("stroke-dasharray", dashesSb.ToString());
			}
		}

		/// <summary>
		/// Unlike textures, hatches are not cached, so each hatched group adds its own pattern def.
		/// </summary>
		private void SetHatchedBrush(ISvgGElement svgGroup, PaintStyling style)
		{
			string patternElementId = this.CreateHatchPattern(style);
			string fillValue = string.Format(CultureInfo.InvariantCulture, "url(#{0})", patternElementId);
			svgGroup.Style.SetProperty("fill", fillValue);
		}

		/// <summary>
		/// Draws one 10x10 tile in user space units, which are not multiplied by RenderingScale.
		/// Cross draws the tile's left and top edges, which form a grid when tiled. Solid or any
		/// unlisted hatch throws, so callers must only pass styles whose hatch is not Solid.
		/// </summary>
		private string CreateHatchPattern(PaintStyling style)
		{
			HatchStyle hatchStyle = style.Get<HatchStyle>("fill-hatch", HatchStyle.Solid);
			SvgPathElement patternShape = new SvgPathElement();
			switch (hatchStyle)
			{
				case HatchStyle.Horizontal:
					patternShape.MoveToAbs(0, 0);
					patternShape.LineToAbs(10, 0);
					break;
				case HatchStyle.Vertical:
					patternShape.MoveToAbs(0, 0);
					patternShape.LineToAbs(0, 10);
					break;
				case HatchStyle.Nwse:
					patternShape.MoveToAbs(0, 0);
					patternShape.LineToAbs(10, 10);
					break;
				case HatchStyle.Swne:
					patternShape.MoveToAbs(0, 10);
					patternShape.LineToAbs(10, 0);
					break;
				case HatchStyle.Cross:
					patternShape.MoveToAbs(0, 10);
					patternShape.LineToAbs(0, 0);
					patternShape.LineToAbs(10, 0);
					break;
				case HatchStyle.DiagonalCross:
					patternShape.MoveToAbs(0, 10);
					patternShape.LineToAbs(10, 0);
					patternShape.MoveToAbs(0, 0);
					patternShape.LineToAbs(10, 10);
					break;
				default:
					throw new InvalidOperationException();
			}
			patternShape.Style = new CssStyleDeclaration();
			// In a hatch, fill-color colors the lines (stroke) and fill-hatch-color colors the
			// background. A value of 0 leaves the property unset.
			int penColor = style.Get<int>("fill-color", 0);
			if (penColor != 0)
			{
				patternShape.Style.SetProperty("stroke", SvgDocumentBuilder.ToHtmlColor(penColor));
			}
			patternShape.Style.SetProperty("fill", "none");
			this.SetOpacity(patternShape, "stroke-opacity", style.Get<float>("fill-opacity", 1.0f));
			SvgRectElement patternBackground = new SvgRectElement();
			patternBackground.Width = new SvgLength(10);
			patternBackground.Height = new SvgLength(10);
			patternBackground.Style = new CssStyleDeclaration();
			int backgroundColor = style.Get<int>("fill-hatch-color", 0);
			if (backgroundColor != 0)
			{
				patternBackground.Style.SetProperty("fill", SvgDocumentBuilder.ToHtmlColor(backgroundColor));
			}
			patternBackground.Style.SetProperty("stroke", "none");
			this.SetOpacity(patternBackground, "fill-opacity", style.Get<float>("fill-hatch-opacity", 1.0f));
			SvgPatternElement pattern = new SvgPatternElement();
			pattern.Id = this.SvgDocBuilder.GetNewSymbolId("hatch");
			pattern.PatternUnits = "userSpaceOnUse";
			pattern.PatternContentUnits = "userSpaceOnUse";
			pattern.Viewport = new SvgRectElement() { Width = new SvgLength(10), Height = new SvgLength(10) };
			// The background is added before the lines so the lines paint over it.
			pattern.Children.Add(patternBackground);
			pattern.Children.Add(patternShape);
			this.svgDocBuilder.AddDef(pattern);
			return pattern.Id;
		}

		/// <summary>
		/// Writes nothing when the opacity is about 1, the SVG default, which keeps the output
		/// smaller.
		/// </summary>
		void SetOpacity(ISvgStylable element, string svgPropertyName, float opacity)
		{
			if (!opacity.AlmostEquals(1f))
			{
				element.Style.SetProperty(svgPropertyName, opacity, this.svgDocBuilder.DecimalValueFormat);
			}
		}

		private string CreateTexturedBrush(PaintStyling style)
		{
			ResourceData imageData = iconResourcePolicy.CreateResourceData(style.Get<ResourceLocation>("fill-texture-image", ResourceLocation.Empty).Location);
			// On a cache hit, the earlier pattern id is returned without fetching the image again.
			string cacheKey = this.iconResourcePolicy.ConstructMemoryCacheKey(imageData);
			if (this.cachedPatternElementIds.ContainsKey(cacheKey))
			{
				return this.cachedPatternElementIds[cacheKey];
			}
			using (IGdiImageIcon icon = this.resourceFetcher.FetchResource<IGdiImageIcon>(imageData, this.iconResourcePolicy))
			{
				if (icon == null || icon.IconImage == null)
				{
					// Failures are not cached, so a later group using the same image tries the
					// fetch again.
					return null;
				}
				SvgPatternElement pattern = new SvgPatternElement();
				pattern.Id = this.SvgDocBuilder.GetNewSymbolId("pattern");
				pattern.PatternUnits = "userSpaceOnUse";
				pattern.PatternContentUnits = "userSpaceOnUse";
				// The tile is the image's pixel size in user space and is not scaled by
				// RenderingScale.
				pattern.Viewport = new SvgRectElement() { Width = new SvgLength(icon.IconImage.Width), Height = new SvgLength(icon.IconImage.Height) };
				SvgImageElement imageElement = new SvgImageElement();
				imageElement.EmbedImage("png", icon.Convert(ImageFormat.Png));
				pattern.AddChildElement(imageElement);
				this.svgDocBuilder.AddDef(pattern);
				this.cachedPatternElementIds.Add(cacheKey, pattern.Id);
				return pattern.Id;
			}
		}

		/// <summary>
		/// Dispatches on the runtime command type; the first check that matches wins, and any type
		/// not listed throws NotSupportedException.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void ProcessCommand(IMapPaintDocCommand command, ISvgElementContainer svgContainer)
		{
			if (command is ApplyTemplateCommand)
			{
				this.ProcessApplyTemplateCommand((ApplyTemplateCommand)command, svgContainer);
			}
			else if (command is ClearCommand)
			{
				this.ProcessClearCommand(svgContainer);
			}
			else if (command is EllipseCommand)
			{
				this.ProcessEllipseCommand((EllipseCommand)command, svgContainer);
			}
			else if (command is IconCommand)
			{
				this.ProcessIconCommand((IconCommand)command, svgContainer);
			}
			else if (command is BitmapCommand)
			{
				this.ProcessBitmapCommand((BitmapCommand)command, svgContainer);
			}
			else if (command is LinesCommand)
			{
				this.ProcessLinesCommand((LinesCommand)command, svgContainer);
			}
			else if (command is MultipolygonCommand)
			{
				this.ProcessMultipolygonCommand((MultipolygonCommand)command, svgContainer);
			}
			else if (command is PolygonCommand)
			{
				this.ProcessPolygonCommand((PolygonCommand)command, svgContainer);
			}
			else if (command is RectangleCommand)
			{
				this.ProcessRectangleCommand((RectangleCommand)command, svgContainer);
			}
			else if (command is ShapeCommand)
			{
				this.ProcessShapeCommand((ShapeCommand)command, svgContainer);
			}
			else if (command is TextCommand)
			{
				this.ProcessTextCommand((TextCommand)command, svgContainer);
			}
			else if (command is TextOnPathCommand)
			{
				this.ProcessTextOnPathCommand((TextOnPathCommand)command, svgContainer);
			}
			else if (command is TilesCommand)
			{
				this.ProcessTilesCommand((TilesCommand)command, svgContainer);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		private void ProcessClearCommand(ISvgElementContainer svgContainer)
		{
			// The rectangle covers the scaled view bounds. It sets no fill, so it takes the fill
			// set on the enclosing group.
			float renderingScale = this.settings.RenderingScale;
			// clear empties transparent
			// svg, however, uses the renderer's background color, therefore we add background rectangle
			SvgRectElement rect = new SvgRectElement();
			rect.Id = this.svgDocBuilder.GetUniqueId("Map_Background_Fill");
			rect.Style = new CssStyleDeclaration();
			rect.Style.SetProperty("stroke", "none");
			rect.X = new SvgLength(this.doc.ViewBounds.MinX * renderingScale);
			rect.Y = new SvgLength(this.doc.ViewBounds.MinY * renderingScale);
			rect.Width = new SvgLength(this.doc.ViewBounds.DeltaX * renderingScale);
			rect.Height = new SvgLength(this.doc.ViewBounds.DeltaY * renderingScale);
			svgContainer.AddChildElement(rect);
		}

		private void ProcessEllipseCommand(EllipseCommand command, ISvgElementContainer svgContainer)
		{
			// The Style object must exist before SetElementStyleBasedOnPaintOperation, which
			// writes into it.
			float renderingScale = this.settings.RenderingScale;
			SvgEllipseElement ellipse = new SvgEllipseElement();
			ellipse.CX = new SvgLength(command.X * renderingScale);
			ellipse.CY = new SvgLength(command.Y * renderingScale);
			ellipse.RX = new SvgLength(command.Rx * renderingScale);
			ellipse.RY = new SvgLength(command.Ry * renderingScale);
			ellipse.Style = new CssStyleDeclaration();
			this.SetElementStyleBasedOnPaintOperation(ellipse, command.Operation);
			svgContainer.AddChildElement(ellipse);
		}

		/// <summary>
		/// The viewport is the raster size scaled. The matrix then stretches it by command size
		/// over raster size (a 256-pixel raster drawn 512 wide gives a factor of 2) and moves it to
		/// the scaled command position.
		/// </summary>
		private void ProcessBitmapCommand(BitmapCommand command, ISvgElementContainer svgContainer)
		{
			SvgImageElement imageElement = new SvgImageElement();
			imageElement.Id = this.svgDocBuilder.GetNewSymbolId("bitmap");
			imageElement.Viewport = new SvgRectElement();
			imageElement.Viewport.Width = new SvgLength(command.Bitmap.RasterWidth * this.settings.RenderingScale);
			imageElement.Viewport.Height = new SvgLength(command.Bitmap.RasterHeight * this.settings.RenderingScale);
			imageElement.AddMatrix(
				command.Width / command.Bitmap.RasterWidth,
				0,
				0,
				command.Height / command.Bitmap.RasterHeight,
				command.X * this.settings.RenderingScale,
				command.Y * this.settings.RenderingScale);
			// The href is either the bitmap's own file name or the destination path returned by
			// the external image mapping.
			if (!this.settings.MakeExternalImageReferencesLocal)
			{
				imageElement.Href = command.Bitmap.FileName;
			}
			else
			{
				imageElement.Href = this.externalImagesMapping.MapExternalImage(command.Bitmap.FileName);
			}
			svgContainer.AddChildElement(imageElement);
		}

		/// <summary>
		/// The path is open (not closed) and unfilled, so only the group's stroke shows.
		/// </summary>
		private void ProcessLinesCommand(LinesCommand command, ISvgElementContainer svgContainer)
		{
			SvgPathElement svgPath = new SvgPathElement();
			svgPath.Style = new CssStyleDeclaration();
			svgPath.Style.SetProperty("fill", "none");
			SvgDocumentBuilder.AddCoordsToSvgPath(svgPath, command.Points, this.settings.RenderingScale, false, false);
			svgContainer.AddChildElement(svgPath);
		}

		/// <summary>
		/// Outer rings are passed their actual winding. Inner rings are passed the opposite flag so
		/// they become holes, and the evenodd rule set afterwards also leaves nested rings
		/// unfilled. Any other path action throws.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		private void ProcessMultipolygonCommand(MultipolygonCommand command, ISvgElementContainer svgContainer)
		{
			SvgPathElement svgPath = new SvgPathElement();
			svgPath.Style = new CssStyleDeclaration();
			foreach (IPaintingPathAction pathAction in command.Path.Actions)
			{
				if (pathAction is OuterPolygonPathAction)
				{
					PointF2Array points = ((OuterPolygonPathAction)pathAction).Points;
					bool isClockwise = GeometryUtils.IsClockwise(points);
					SvgDocumentBuilder.AddCoordsToSvgPath(svgPath, points, this.settings.RenderingScale, true, isClockwise);
				}
				else if (pathAction is InnerPolygonPathAction)
				{
					InnerPolygonPathAction innerPath = (InnerPolygonPathAction)pathAction;
					// reverse the points in order to create a hole
					bool isClockwise = !GeometryUtils.IsClockwise(innerPath.Points);
					SvgDocumentBuilder.AddCoordsToSvgPath(svgPath, innerPath.Points, this.settings.RenderingScale, true, isClockwise);
				}
				else
				{
					throw new NotSupportedException();
				}
			}
			svgPath.Style.SetProperty("fill-rule", "evenodd");
			this.SetElementStyleBasedOnPaintOperation(svgPath, command.Operation);
			svgContainer.AddChildElement(svgPath);
		}

		private void ProcessPolygonCommand(PolygonCommand command, ISvgElementContainer svgContainer)
		{
			ISvgPathElement svgPath = new SvgPathElement();
			// Same path helper as for lines, but closed, with the orientation flag false.
			SvgDocumentBuilder.AddCoordsToSvgPath(svgPath, command.Points, this.settings.RenderingScale, true, false);
			svgPath.Style = new CssStyleDeclaration();
			this.SetElementStyleBasedOnPaintOperation(svgPath, command.Operation);
			svgContainer.AddChildElement(svgPath);
		}

		/// <summary>
		/// Position and size are scaled in the same way as the other shapes.
		/// </summary>
		private void ProcessRectangleCommand(RectangleCommand command, ISvgElementContainer svgContainer)
		{
			SvgRectElement svgRect = new SvgRectElement();
			svgRect.Style = new CssStyleDeclaration();
			this.SetElementStyleBasedOnPaintOperation(svgRect, command.Operation);
			float renderingScale = this.settings.RenderingScale;
			svgRect.X = new SvgLength(command.X * renderingScale);
			svgRect.Y = new SvgLength(command.Y * renderingScale);
			svgRect.Width = new SvgLength(command.Width * renderingScale);
			svgRect.Height = new SvgLength(command.Height * renderingScale);
			svgContainer.AddChildElement(svgRect);
		}

		private void ProcessShapeCommand(ShapeCommand command, ISvgElementContainer svgContainer)
		{
			// Each shape command gets its own symbol with a new id. The container's style is
			// deep-copied so that the paint operation settings change only the symbol and not the
			// group.
			SvgSymbolElement symbol = SvgDocumentBuilder.CreateNewSymbolElement(this.svgDocBuilder.GetNewSymbolId("shape"));
			symbol.Style = (CssStyleDeclaration)svgContainer.Style.CloneDeep();
			float renderingScale = this.settings.RenderingScale;
			// set the styling
			this.SetElementStyleBasedOnPaintOperation(symbol, command.Operation);
			if (command.Shape is CustomShape)
			{
				// Custom shapes are painted by a separate painter that receives the current group
				// style and the rounding setting.
				SvgCustomShapePainter painter = new SvgCustomShapePainter((CustomShape)command.Shape, symbol, this.currentStyle, renderingScale, this.settings.RoundToDecimals);
				painter.PaintShape();
			}
			else if (command.Shape is RectangleShape)
			{
				RectangleShape rectangleShape = (RectangleShape)command.Shape;
				SvgRectElement svgRect = new SvgRectElement();
				svgRect.X = new SvgLength(rectangleShape.X * renderingScale);
				svgRect.Y = new SvgLength(rectangleShape.Y * renderingScale);
				svgRect.Width = new SvgLength(rectangleShape.Width * renderingScale);
				svgRect.Height = new SvgLength(rectangleShape.Height * renderingScale);
				symbol.AddChildElement(svgRect);
			}
			else if (command.Shape is EllipseShape)
			{
				EllipseShape ellipseShape = (EllipseShape)command.Shape;
				// When the two radii are about equal, a circle using RX is emitted instead of an
				// ellipse. Shape types not listed leave the symbol empty.
				if (ellipseShape.RX.AlmostEquals(ellipseShape.RY))
				{
					SvgCircleElement svgCircle = new SvgCircleElement();
					svgCircle.CX = new SvgLength(ellipseShape.X * renderingScale);
					svgCircle.CY = new SvgLength(ellipseShape.Y * renderingScale);
					svgCircle.R = new SvgLength(ellipseShape.RX * renderingScale);
					symbol.AddChildElement(svgCircle);
				}
				else
				{
					SvgEllipseElement svgEllipse = new SvgEllipseElement();
					svgEllipse.CX = new SvgLength(ellipseShape.X * renderingScale);
					svgEllipse.CY = new SvgLength(ellipseShape.Y * renderingScale);
					svgEllipse.RX = new SvgLength(ellipseShape.RX * renderingScale);
					svgEllipse.RY = new SvgLength(ellipseShape.RY * renderingScale);
					symbol.AddChildElement(svgEllipse);
				}
			}
			bool useElementAdded = false;
			foreach (ShapePlacement placement in command.Placements)
			{
				SvgUseElement useElement = SvgDocumentBuilder.CreateUseElement(symbol.Id);
				this.UpdateUseElementForShape(useElement, command.Shape.ShapeBounds);
				useElement.AddTranslate(placement.X * renderingScale, placement.Y * renderingScale);
				// The shape's own rotation and the placement rotation are added, then rounded by
				// the builder.
				double angle = this.svgDocBuilder.RoundDouble(command.Shape.Rotation + placement.Rotation);
				useElement.AddRotate(angle);
				svgContainer.AddChildElement(useElement);
				useElementAdded = true;
			}
			// With no placements the symbol is never referenced, so it is not added to the defs.
			if (useElementAdded)
			{
				this.svgDocBuilder.AddDef(symbol);
			}
		}

		/// <summary>
		/// Text output is delegated entirely to the text renderer, together with the current group
		/// style.
		/// </summary>
		private void ProcessTextCommand(TextCommand command, ISvgElementContainer svgContainer)
		{
			this.textRenderer.Render(command, currentStyle, svgContainer);
		}

		private void ProcessTextOnPathCommand(TextOnPathCommand command, ISvgElementContainer svgContainer)
		{
			this.textRenderer.Render(command, currentStyle, svgContainer);
		}

		/// <summary>
		/// Each tile gets its own image def and its own use element, even when tiles share a file.
		/// The use viewport places the tile at its scaled view rectangle.
		/// </summary>
		private void ProcessTilesCommand(TilesCommand command, ISvgElementContainer svgContainer)
		{
			foreach (TilePlacement tilePlacement in command.Tiles.Tiles)
			{
				SvgImageElement imageElement = new SvgImageElement();
				imageElement.Id = this.svgDocBuilder.GetNewSymbolId("tile");
				imageElement.Viewport = new SvgRectElement();
				imageElement.Viewport.Width = new SvgLength(tilePlacement.ViewRectangle.Width * this.settings.RenderingScale);
				imageElement.Viewport.Height = new SvgLength(tilePlacement.ViewRectangle.Height * this.settings.RenderingScale);
				if (!this.settings.MakeExternalImageReferencesLocal)
				{
					imageElement.Href = tilePlacement.Tile.FileName;
				}
				else
				{
					imageElement.Href = this.externalImagesMapping.MapExternalImage(tilePlacement.Tile.FileName);
				}
				this.svgDocBuilder.AddDef(imageElement);
				SvgUseElement useElement = SvgDocumentBuilder.CreateUseElement(imageElement.Id);
				useElement.Viewport = new SvgRectElement();
				useElement.Viewport.X = new SvgLength(tilePlacement.ViewRectangle.X * this.settings.RenderingScale);
				useElement.Viewport.Y = new SvgLength(tilePlacement.ViewRectangle.Y * this.settings.RenderingScale);
				useElement.Viewport.Width = new SvgLength(tilePlacement.ViewRectangle.Width * this.settings.RenderingScale);
				useElement.Viewport.Height = new SvgLength(tilePlacement.ViewRectangle.Height * this.settings.RenderingScale);
				svgContainer.AddChildElement(useElement);
			}
		}

		/// <summary>
		/// Fill removes the stroke, Outline removes the fill, and FillAndOutline keeps both.
		/// </summary>
		private void SetElementStyleBasedOnPaintOperation(ISvgStylable element, PaintOperation operation)
		{
			if ( operation == PaintOperation.Fill )
			{
				element.Style.SetProperty("stroke", "none");
			}
			else if ( operation == PaintOperation.Outline )
			{
				element.Style.SetProperty("fill", "none");
			}
			if ( operation == PaintOperation.Outline || operation == PaintOperation.FillAndOutline )
			{
				// Only the low 24 bits of pen-color are checked, so 0xFF000000 counts as black,
				// and stroke is then set explicitly to color 0. When currentStyle is null this
				// step is skipped.
				if (this.currentStyle != null && (this.currentStyle.Get<int>("pen-color", 0) & 0xFFFFFF) == 0)
				{
					element.Style.SetProperty("stroke", SvgDocumentBuilder.ToHtmlColor(0));
				}
			}
		}
	}
}
