#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Common;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Karta.Extensibility;
using Karta.MapLabeling.Formatting;
using Karta.Painting;
using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;
using TreasureChest;

#endregion

namespace Karta.MapElements
{
  /// <summary>
  /// This class implements the point text element.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
  public class PointTextElement : TextElementBase
  {

    #region Fields (13)

    /// <summary>
    /// Maximum text width as configured. It is multiplied by the current font size to give
    /// actualMaxTextWidth.
    /// </summary>
    private INumericZoomableValue maxTextWidth;
    /// <summary>
    /// Width in pixels passed to DrawText, recalculated on every styling pass. Example: a max width
    /// of 10 with a 12-point font gives 120.
    /// </summary>
    private float actualMaxTextWidth;
    private ElementOrientation orientation;
    /// <summary>
    /// Evaluated once per paint or collect pass. It stays true only if the subclass wants shields
    /// and high-speed rendering is off.
    /// </summary>
    private bool mustPaintShields;
    /// <summary>
    /// Set only while CollectLabels is running. It is disposed when the using block ends, so labels
    /// created later still hold a reference to it.
    /// </summary>
    private PointTextElementPlacementStrategy labelPlacementStrategy;

    private readonly Alignment horizontalAlignment;
    private readonly Alignment verticalAlignment;

    private readonly INumericZoomableValue placementValue;
    /// <summary>
    /// Placement priority evaluated with reference value 1 in CollectLabels and stored on every
    /// collected label.
    /// </summary>
    private float actualPlacementValue;

    private readonly ResourceLocation backgroundImageLocation;
    private readonly INumericZoomableValue backgroundImageSize;
    private readonly INumericZoomableValue backgroundImageOffsetHorizontal;
    private readonly INumericZoomableValue backgroundImageOffsetVertical;

    #endregion Fields

    #region Constructors (1)

    /// <summary>
    /// Initializes a new instance of the <see cref="PointTextElement"/> class.
    /// </summary>
    /// <param name="symbolData">The symbol data.</param>
    /// <param name="scriptEngine">The script engine.</param>
    public PointTextElement(SymbolData symbolData, IPythonScriptEngine scriptEngine)
      : base(symbolData, scriptEngine)
    {

      // Flow orientation skips polyline labels entirely in ProcessPolylines.
      this.orientation = RenderingProperties.Get<ElementOrientation>("text-orientation");
      this.maxTextWidth = RenderingProperties.Get<INumericZoomableValue>("text-max-width");

      this.horizontalAlignment = RenderingProperties.Get<Alignment>("text-align-horizontal");
      this.verticalAlignment = RenderingProperties.Get<Alignment>("text-align-vertical");

      this.placementValue = RenderingProperties.Get<INumericZoomableValue>("placement-value");

      // The explicit null default means a missing background image leaves this field null;
      // PaintBackgroundImageIfConfigured checks for that.
      this.backgroundImageLocation = RenderingProperties.Get<ResourceLocation>("text-background-image", null);
      this.backgroundImageSize = RenderingProperties.Get<INumericZoomableValue>("text-background-width");
      this.backgroundImageOffsetHorizontal = RenderingProperties.Get<INumericZoomableValue>("text-background-offset-horizontal");
      this.backgroundImageOffsetVertical = RenderingProperties.Get<INumericZoomableValue>("text-background-offset-vertical");
    } // PointTextElement()

    #endregion Constructors


    #region Properties (8)

    /// <summary>
    /// Gets or sets the max text width.
    /// </summary>
    /// <value>The max text width.</value>
    public INumericZoomableValue MaxTextWidth
    {
      get { return this.maxTextWidth; }
      set { this.maxTextWidth = value; }
    }

    /// <summary>
    /// Determines whether a map element should paint the shields as well.
    /// </summary>
    /// <value><c>true</c> if map element needs to paint shield; otherwise, <c>false</c>.</value>
    public virtual bool NeedsPaintingShields
    {
      // Subclasses that return true here must also override PaintShield, because the base version
      // throws.
      get { return false; }
    }


    /// <summary>
    /// Gets a value that determines how text is painted along terrain features (mountain peaks, ...).
    /// </summary>
    /// <value>The orientation.</value>
    public ElementOrientation Orientation
    {
      get { return this.orientation; }
      set { this.orientation = value; }
    }

    #endregion Properties

    #region Methods (12)


    /// <summary>
    /// Paints the to MapRenderingContext.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Paint(IMapRenderingContext context)
    {
      // Hidden elements produce neither painted text nor collected labels.
      if (!IsVisibleInContext(context))
      {
        return;
      }

      // A null label list means draw immediately instead of collecting for automatic placement.
      this.PaintOrCollectLabels(context, null);
    }

    /// <summary>
    /// Collects placement information about the labels that should be drawn for this map element,
    /// storing them to the supplied <paramref name="labels" /> <see cref="LabelPlacementSolution" />instance.
    /// </summary>
    /// <param name="labels">The labels, this map element should add its labels to.</param>
    /// <param name="context">The context, in which this method is called.</param>
    public override void CollectLabels(LabelPlacementProblem labels, IMapRenderingContext context)
    {
      if (!this.IsVisibleInContext(context))
      {
        return;
      }

      // Styling must be applied before the placement strategy is built, because the strategy reads
      // this.Style to measure text.
      this.SetTextRenderingStyling(context);

      using (this.labelPlacementStrategy = new PointTextElementPlacementStrategy(context.TextFormatterFactory, this.Style, this.horizontalAlignment, this.verticalAlignment))
      {
        // Placement value is evaluated against reference value 1, independent of the font size set
        // during styling.
        context.SetReferenceValue(1);
        this.actualPlacementValue = (float)this.placementValue.CalculateValue(context);
        this.PaintOrCollectLabels(context, labels);
      }
    }

    /// <summary>
    /// Paints the labels for this map element.
    /// </summary>
    /// <param name="labels">The labels to paint.</param>
    /// <param name="context">The context, in which this method is called.</param>
    public override void PaintLabels(LabelPlacementSolution labels, IMapRenderingContext context)
    {
      if (!this.IsVisibleInContext(context))
      {
        return;
      }

      this.SetTextRenderingStyling(context);

      // Opens the painter group once, before any label in this element is drawn.
      this.UpdateAndSetStyle(context);

      foreach (PointTextElementLabelPlacement location in labels.EnumerateLabelsForMapElement(this))
      {
        // Labels the placement solver could not fit are skipped, not drawn at a fallback position.
        if (location.IsHidden)
        {
          continue;
        }

        PointTextElementLabel label = (PointTextElementLabel)location.Label;

        IPointF2 p = label.Location;
        // The stored location is passed both as the text point and as the anchor for the
        // background image, so collected labels get no extra text offset here.
        this.PaintTextAndBackgroundImage(context, label.Text, p.X, p.Y, p);

      }
    } // PaintLabels

    /// <summary>
    /// The clone is of this element's own type (a shield element gives a shield element) and is
    /// built again from the same symbol data; the zoom limits, orientation and max text width are
    /// carried across.
    /// </summary>
    public override IPaintableMapElement CloneElementForRendering()
    {
      PointTextElement clone = (PointTextElement)Activator.CreateInstance(this.GetType(), this.SymbolData, this.ScriptEngine);
      this.CopyToClone(clone);
      clone.orientation = this.orientation;
      clone.maxTextWidth = this.maxTextWidth;
      return clone;
    }

    /// <summary>
    /// Gets the actual max text width.
    /// </summary>
    /// <value>The actual max text width.</value>
    protected float ActualMaxTextWidth
    {
      get { return this.actualMaxTextWidth; }
    }

    /// <summary>
    /// Determines whether polyline direction should be ignored when merging the object polylines to continuous
    /// lines.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if polyline direction should be ignored when merging; otherwise,
    /// 	<c>false</c>.
    /// </value>
    protected override bool IgnorePolylineDirectionWhenMerging
    {
      // Polyline segments merge whenever their label texts match, whatever their drawing
      // direction.
      get { return true; }
    }

    /// <summary>
    /// Gets value determining whether text which starts/ends with right-to-left characters should
    /// be reversed before being physically printed.
    /// </summary>
    /// <value><c>true</c> if reverse; otherwise, <c>false</c>.</value>
    protected override bool ReverseRtlText
    {
      // Point-style labels never reverse right-to-left text, even when the text direction is Rtl.
      get { return false; }
    }

    /// <summary>
    /// Updates the and set style.
    /// </summary>
    /// <param name="context">The context.</param>
    protected virtual void UpdateAndSetStyle(IMapRenderingContext context)
    {
      context.Painter.BeginGroup(this.GroupName, this.Style);
    }

    /// <summary>
    /// Paints the shield.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="text">The text.</param>
    /// <param name="viewX">The view X.</param>
    /// <param name="viewY">The view Y.</param>
    protected virtual void PaintShield(IMapRenderingContext context, string text, float viewX, float viewY)
    {
      // Reached only when NeedsPaintingShields is overridden to true without also overriding this
      // method.
      throw new NotSupportedException();
    }

    private void PaintOrCollectLabels(IMapRenderingContext context, LabelPlacementProblem labels)
    {
      IMapProjection proj = context.MapProjection;

      // Styling is recalculated on every pass because font size and the other values depend on
      // zoom in the context.
      this.SetTextRenderingStyling(context);

      // High-speed rendering suppresses shields even for elements that support them.
      this.mustPaintShields = (this.NeedsPaintingShields) && (context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) == 0;

      // In collect mode no painter group is opened, because nothing is drawn yet.
      if (labels == null)
      {
        this.UpdateAndSetStyle(context);
      }

      // Order of processing: standalone points, then merged polylines, then polygon centres. Each
      // yields at most one label per anchor.
      foreach (IFeaturePointElement point in this.Feature.Points)
      {
        this.PaintTextForTaggedObject(point, new PointD2(point.X, point.Y), context, proj, labels);
      }

      this.ProcessPolylines(context, proj, labels);

      foreach (IFeaturePolygonElement polygon in this.Feature.Polygons)
      {
        // Invalid polygons get no label. A multipolygon gets one label per centre point it lists.
        if (polygon.IsValidPolygon)
        {
          if (polygon.IsMultipolygon)
          {
            ((IFeatureMultipolygonElement)polygon).ListAllCenterPoints().ForEachPoint((x, y) =>
              {
                this.PaintTextForTaggedObject(polygon, new PointD2(x, y), context, proj, labels);
              });
          }
          else
          {
            PointD2 p = polygon.CenterPoint;
            this.PaintTextForTaggedObject(polygon, p, context, proj, labels);
          }

        }
      }
    } // PaintOrCollectLabels

    private void SetTextRenderingStyling(IMapRenderingContext context)
    {
      context.LabelProcessingContext.SetRenderingProperties(this.RenderingProperties);

      // Font size is evaluated against reference value 8. The computed size then serves as the
      // reference for values measured relative to the font.
      context.SetReferenceValue(8);
      float fontSize = (float)this.FontSize.CalculateValue(context);
      this.Style.Set("font-size", fontSize);
      
      context.SetReferenceValue(1);
      this.Style.Set("font-stretch", (float)this.FontStretch.CalculateValue(context));

      this.Style.Set("text-letter-spacing", (float)this.TextLetterSpacing.CalculateValue(context));
      this.Style.Set("text-line-spacing", (float)this.TextLineSpacing.CalculateValue(context));
      this.Style.Set("font-opacity", (float)this.TextOpacity.CalculateValue(context));
      this.Style.Set("text-outline-opacity", (float)this.TextOutlineOpacity.CalculateValue(context));

      context.SetReferenceValue(1);
      // Converts the configured width into pixels. Example: 15 × 8 = 120.
      actualMaxTextWidth = (float)(maxTextWidth.CalculateValue(context) * fontSize);

      // Outline width is evaluated relative to the font size just computed, so a halo scales with
      // the text.
      context.SetReferenceValue(fontSize);
      this.Style.Set("text-outline-width", (float)this.TextOutlineWidth.CalculateValue(context));

      // make sure it's up to date
      context.TextFormatter.SetTypeface(this.Style);
    }

    private void ProcessPolylines(IMapRenderingContext context, IMapProjection proj, LabelPlacementProblem labels)
    {
      // Flow-oriented text is drawn along lines elsewhere, so point-style polyline labels are
      // skipped here.
      if (this.orientation == ElementOrientation.Flow)
      {
        return;
      }

      // Polylines are built only once per element; later calls reuse the first result.
      this.PreparePolylines(context);

      foreach (IFeaturePolylineElement polyline in this.Polylines)
      {
        IPointF2List screenPoints = CalculateViewPoints(polyline, proj);

        // Fewer than two projected points give no line to find a centre on.
        if (screenPoints.PointsCount < 2) // this shouldn't ever happen
        {
          continue;
        }

        PolylineAnalysis analysis = new PolylineAnalysis();
        analysis.AnalyzePolyline(screenPoints);

        analysis.OnCenterPoint((x, y, pointAngle) =>
        {
          // The 100-pixel margin keeps labels whose anchor lies just outside the viewport, so text
          // near the edge is not clipped away.
          if (context.Viewport.IsVisible(x, y, 100))
          {
            this.PaintTextForPolyline(polyline, x, y, context, labels);
          }
        });

      }
    }

    private void PaintTextForTaggedObject(ITaggedObject taggedObject, IPointD2 objectPoint, IMapRenderingContext context, IMapProjection proj, LabelPlacementProblem labels)
    {
      // Points the projection hides, for example on the far side, get no label and no text
      // evaluation.
      if (proj.IsHidden(objectPoint))
      {
        return;
      }

      string text = this.GenerateLabelText(taggedObject, context);
      // Null or empty text, including a script failure that yields null, means no label.
      if (String.IsNullOrEmpty(text))
      {
        return;
      }

      PointF2 p = proj.Project(objectPoint);
      // Only directly painted text uses the offset point. Collected labels and shields use the
      // unshifted projected point.
      PointF2 textPoint = this.OffsetTextCoords(p, context);

      if (this.mustPaintShields)
      {
        this.PaintShield(context, text, p.X, p.Y);
      }

      if (labels == null)
      {
        this.PaintTextAndBackgroundImage(context, text, textPoint.X, textPoint.Y, p);
        return;
      }

      PointTextElementLabel label = new PointTextElementLabel(this, this.labelPlacementStrategy, text, p, this.actualPlacementValue);
      labels.AddLabel(label);

    } // PaintTextForTaggedObject

    private void PaintTextForPolyline(IFeaturePolylineElement polyline, float x, float y, IMapRenderingContext context, LabelPlacementProblem labels)
    {
      string text = this.GetTextForPolyline(context, polyline);
      if (String.IsNullOrEmpty(text))
      {
        return;
      }

      if (this.mustPaintShields)
      {
        this.PaintShield(context, text, x, y);
      }

      if (labels == null)
      {
        // Polyline labels get no text offset; text and background share the centre point.
        this.PaintTextAndBackgroundImage(context, text, x, y, new PointF2(x, y));
        return;
      }

      PointTextElementLabel label = new PointTextElementLabel(this, this.labelPlacementStrategy, text, new PointF2(x, y), this.actualPlacementValue);
      labels.AddLabel(label);
    }

    private void PaintTextAndBackgroundImage(IMapRenderingContext context, string text, float textX, float textY, IPointF2 objProjectedLocation)
    {
      this.PaintBackgroundImageIfConfigured(context, objProjectedLocation);
      context.Painter.DrawText(text, textX, textY, this.actualMaxTextWidth, this.horizontalAlignment, this.verticalAlignment);
    }

    private void PaintBackgroundImageIfConfigured(IMapRenderingContext context, IPointF2 objProjectedLocation)
    {
      // A background image is drawn only when both the resource and its location are present.
      if ((this.backgroundImageLocation != null) && (this.backgroundImageLocation.Location != null))
      {
        context.SetReferenceValue(1);
        float width = (float)this.backgroundImageSize.CalculateValue(context);
        float offsetX = (float)this.backgroundImageOffsetHorizontal.CalculateValue(context);
        float offsetY = (float)this.backgroundImageOffsetVertical.CalculateValue(context);

        // The image is anchored at the object's projected point plus its own offsets, independent
        // of the text offset.
        ShapePlacement placement = new ShapePlacement(objProjectedLocation.X + offsetX, objProjectedLocation.Y + offsetY);
        context.Painter.DrawIcon(this.backgroundImageLocation.Location, width, this.horizontalAlignment, this.verticalAlignment, new[] { placement });
      }
    }

    private PointF2 OffsetTextCoords(PointF2 point, IZoomValueEvaluationContext context)
    {
      // Offsets are evaluated relative to the current font size, falling back to 8 if none is set.
      context.SetReferenceValue(this.Style.Get("font-size", 8f));
      return new PointF2(point.X + (float)this.TextHorizontalOffset.CalculateValue(context), point.Y + (float)this.TextVerticalOffset.CalculateValue(context));
    }

    private static IPointF2List CalculateViewPoints(IFeaturePolylineElement polyline, IMapProjection projection)
    {
      IPointD2List latlongPoints = polyline.Points;
      // 1.5 is passed to the projection along with the points; its meaning is defined by the
      // projection.
      return projection.Project(latlongPoints, 1.5);
    }

    #endregion Methods
  } // class PointTextElement
} // namespace Karta.MapElements
