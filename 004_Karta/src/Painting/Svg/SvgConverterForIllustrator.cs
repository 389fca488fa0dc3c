using System;
using System.Linq;
using Karta.Painting.Svg.SvgDom;
using Karta.Painting.DocPainting.Commands;
using Karta.Painting.DocPainting;
using Valtenor.Geometry;
using Valtenor.Common.FileSystem;
using Karta.Painting.Gdi;
using Valtenor.Common.Caching;

namespace Karta.Painting.Svg
{
    /// <summary>
    /// An SVG converter that generates SVG illustration compatible with Adobe Illustrator
    /// adjusting for its various quirks.
    /// </summary>
    /// <remarks>
    /// Raster-based images cannot be made to fit within the clipping path by specifying the size
    /// of the viewport for the <![CDATA[<use>]]> element (Illustrator seems to ignore the size). In order to
    /// render a map view having the viewport on the image exactly the viewport bounds specified in the XML
    /// generate additional whitespace around the actual map view. A <![CDATA[<symbol>]]> element sized
    /// exactly to that of the actual map view, wrapping all the map view SVG elements
    /// is then placed atop. Finally, a zoom/pan transform is applied to that symbol.
    /// </remarks>
    public class SvgConverterForIllustrator : SvgConverterForInkscape, ISvgConverterForIllustrator
    {
        /// <summary>
        /// Used as the limit on width and height, in pixels, after scaling.
        /// </summary>
        public const int IllustratorMaximumArtboardSizeInPixels = 16345;
        private bool alreadyInsertedDummyFirstImageUse;
        private SvgIllustratorRenderingScalingMode renderingScalingMode;
        SvgGElement mapGroupElement;

        public SvgConverterForIllustrator(SvgIllustratorRenderingScalingMode renderingScalingMode, IApplicationInfo applicationInfo, GdiImageIconResourcePolicy iconResourcePolicy, IResourceFetcher resourceFetcher, ISvgTextRenderer textRenderer, IExternalImagesMapping externalImagesMapping)
            : base(applicationInfo, iconResourcePolicy, resourceFetcher, textRenderer, externalImagesMapping)
        {
            this.renderingScalingMode = renderingScalingMode;
        }

        protected override bool RenderClipPathInSvgDocRoot 
        {
            get { return false; }
        }

        protected override bool TextSymbolsNotSupported
        {
            get { return true; }
        }

        /// <summary>
        /// Initialize initialize the stuff that needs to be initialized before SVG conversion
        /// </summary>
        /// <remarks>
        /// This method must update the Settings.RenderingScale before any other calculations
        /// are performed (such as the clipping path).
        /// </remarks>
        protected override void Initialize()
        {
            base.Initialize();
            // Reset here so every conversion run adds its own dummy image again.
            alreadyInsertedDummyFirstImageUse = false;
            // Check if any of our sizes are more than the artboard size (16k pixels) the ratio is higher in the
            // direction that is more skewed).
            // To do this we first compute the scaled width and then compare.
            double renderingWidth = this.SvgDocBuilder.ViewBounds.MaxX * this.Settings.RenderingScale;
            double renderingHeight = this.SvgDocBuilder.ViewBounds.MaxY * this.Settings.RenderingScale;
            // In the other scaling mode an oversized size is left as is.
            if (renderingScalingMode == SvgIllustratorRenderingScalingMode.AutoRescaleIfExceedsMaximum)
            {
                if ((renderingWidth > IllustratorMaximumArtboardSizeInPixels) || (renderingHeight > IllustratorMaximumArtboardSizeInPixels))
                {
                    // The smaller ratio brings the longer side down to the limit. For 32690 by
                    // 8000 the ratios are 0.5 and about 2.04, so the scale becomes 0.5. It
                    // multiplies the current scale.
                    double renderingWidthRatio = IllustratorMaximumArtboardSizeInPixels / renderingWidth;
                    double renderingHeightRatio = IllustratorMaximumArtboardSizeInPixels / renderingHeight;
                    Settings.RenderingScale = (float)(Settings.RenderingScale * Math.Min(renderingWidthRatio, renderingHeightRatio));
                }
            }
        }

        /// <summary>
        /// Create the map clipping rectangle.
        /// </summary>
        /// <remarks>
        /// For bitmap images to fit within the clip path, the clip path needs to be specified as a rectangle
        /// <![CDATA[<use xlink:href="#referencedRect">]]>
        /// </remarks>
        protected override void BuildMapClippingRectangle()
        {
            // The scale must be final by now, as Initialize may lower it, or the clip path would
            // not match the map.
            float scale = Settings.RenderingScale;

            // Create a rect that will be references as the clip path
            SvgRectElement mapBackgroundRect = new SvgRectElement();
            mapBackgroundRect.Id = "MapFrame";
            mapBackgroundRect.X = new SvgLength(Doc.ViewBounds.MinX * scale);
            mapBackgroundRect.Y = new SvgLength(Doc.ViewBounds.MinY * scale);
            mapBackgroundRect.Width = new SvgLength(Doc.ViewBounds.DeltaX * scale);
            mapBackgroundRect.Height = new SvgLength(Doc.ViewBounds.DeltaY * scale);
            SvgDocBuilder.AddDef(mapBackgroundRect);

            // Define clip path defined using the above rect
            // http://www.w3.org/TR/SVG/masking.html#ClipPathProperty
            SvgClipPathElement clipRectangle = new SvgClipPathElement();
            clipRectangle.Id = "MapClipRectangle";
            clipRectangle.ClipPathUnits = "userSpaceOnUse";
            // The clip path goes both into the root and into the defs through the builder.
            SvgDoc.RootElement.AddChildElement(clipRectangle);
            SvgDocBuilder.AddDef(clipRectangle);

            SvgUseElement clipUseEl = new SvgUseElement();
            // The clip path uses a reference to the frame rectangle instead of its own rect, as
            // the class summary explains.
            clipUseEl.Href = "#MapFrame";
            clipRectangle.AddChildElement(clipUseEl);
        }

        protected override void PrepareMapGroup()
        {
            // All the map elements go into a single group which is clipped using "url(#MapClipRectangle)"
            mapGroupElement = new SvgGElement();
            mapGroupElement.Id = "Map";
            // This id has to match the one given to clipRectangle in BuildMapClippingRectangle.
            mapGroupElement.ClipPath = "url(#MapClipRectangle)";
            SvgDoc.RootElement.AddChildElement(mapGroupElement);
        }

        protected override void AddElementToMapGroup(ISvgElement element)
        {
            // PrepareMapGroup must run first, or mapGroupElement is null.
            mapGroupElement.AddChildElement(element);
        }

        /// <summary>
        /// The very first image will not show up when the image has anti-aliasing applied, so we add a
        /// dummy image in place of it that will not be seen but will absorb the "first" use bug.
        /// </summary>
        protected override void OnFirstImageUse(ISvgElementContainer svgContainer)
        {
            // If we don't already have a dummy image here...
            if (!alreadyInsertedDummyFirstImageUse)
            {
                SvgGElement gEl = new SvgGElement();
                svgContainer.AddChildElement(gEl);

                // Points to "dummy_reference"; the 10 by 10 viewport is what the image takes, and
                // it is added only once per conversion.
                SvgUseElement sueEl = SvgDocumentBuilder.CreateUseElement("dummy_reference");
                sueEl.Viewport = new SvgRectElement();
                sueEl.Viewport.X = new SvgLength(0.0);
                sueEl.Viewport.Y = new SvgLength(0.0);
                // Can't be 1x1 pixels because Illustrator will optimize it away
                sueEl.Viewport.Width = new SvgLength(10.0);
                sueEl.Viewport.Height = new SvgLength(10.0);
                gEl.AddChildElement(sueEl);

                alreadyInsertedDummyFirstImageUse = true;
            }
        }
    
        protected override void ProcessTemplate(MapPaintTemplate template)
        {
            // Templates are not kept as reusable definitions; ProcessApplyTemplateCommand copies
            // their commands into each place they are used.
            return;
        }

        protected override void ProcessApplyTemplateCommand(ApplyTemplateCommand command, ISvgElementContainer svgContainer)
        {
            // If the template id is not found, the template may be null and the next line would
            // throw.
            MapPaintTemplate template = Doc.GetTemplate(command.TemplateId);
            if (template.ListCommands().Count > 0)
            {
                ProcessCommands(template.ListCommands(), svgContainer);
            }
        }

        protected override void UpdateUseElementForShape(SvgUseElement useElement, Bounds2 shapeBounds)
        {
            // The viewport is scaled the same way as the clip rectangle so that shapes line up
            // with the map frame.
            useElement.Viewport = new SvgRectElement();
            useElement.Viewport.X = new SvgLength(shapeBounds.MinX * Settings.RenderingScale);
            useElement.Viewport.Y = new SvgLength(shapeBounds.MinY * Settings.RenderingScale);
            useElement.Viewport.Width = new SvgLength(shapeBounds.DeltaX * Settings.RenderingScale);
            useElement.Viewport.Height = new SvgLength(shapeBounds.DeltaY * Settings.RenderingScale);
        }
    }
}
