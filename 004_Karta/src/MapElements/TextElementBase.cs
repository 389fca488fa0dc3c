#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Globalization;
using System.Windows;
using Valtenor.Cartography;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Karta.Extensibility;
using Karta.MapLabeling.Formatting;
using Karta.Painting;
using Karta.RenderingRules;
using Karta.RenderingRules.PropertyTypes;
using TreasureChest;
using log4net;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common;
using Karta.MapLabeling;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Valtenor.MapProjections;

#endregion

namespace Karta.MapElements
{
  /// <summary>
  /// Base class for elements that paint textual data.
  /// </summary>
  public abstract class TextElementBase : MapElementUsingSymbolData
  {
    /// <summary>
    /// Used only to report label-definition failures, which are logged and not rethrown.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(typeof(TextElementBase));

    #region Fields (22)

    private INumericZoomableValue fontSize = new NumericZoomableValue(8);
    private IList<IFeaturePolylineElement> polylines;
    private PaintStyling style;
    private TextDirection textDirection;

    private INumericZoomableValue fontStretch = new NumericZoomableValue(1);
    /// <summary>
    /// Defaults to the "name" tag until the "text" rendering property replaces it in the
    /// constructor.
    /// </summary>
    private LabelDefinition labelDefinition = LabelDefinition.AsTagReference("name");
    private INumericZoomableValue textHorizontalOffset = new NumericZoomableValue(0);
    private INumericZoomableValue textLetterSpacing = new NumericZoomableValue(0);
    private INumericZoomableValue textLineSpacing = new NumericZoomableValue(1);
    private INumericZoomableValue textOpacity = new NumericZoomableValue(1);
    private INumericZoomableValue textOutlineOpacity = new NumericZoomableValue(1);
    private INumericZoomableValue textOutlineWidth = new NumericZoomableValue(0);
    private INumericZoomableValue textVerticalOffset = new NumericZoomableValue(0);
    /// <summary>
    /// Caches text per tagged object for the lifetime of the element. A cached null or empty result
    /// is reused, not regenerated.
    /// </summary>
    private Dictionary<object, string> textsForPolylines = new Dictionary<object, string>();

    private readonly IPythonScriptEngine scriptEngine;

    private IPythonScript textFunc;

    private string groupName;

    #endregion Fields

    #region Constructors (1)

    /// <summary>
    /// Initializes a new instance of the <see cref="TextElementBase"/> class.
    /// </summary>
    /// <param name="symbolData">The symbol data.</param>
    /// <param name="scriptEngine">The script engine.</param>
    protected TextElementBase(SymbolData symbolData, IPythonScriptEngine scriptEngine)
      : base(symbolData)
    {
      this.scriptEngine = scriptEngine;
      // The group name is derived from the feature name, so elements for the same feature share a
      // base group label.
      this.groupName = String.Format(CultureInfo.InvariantCulture, "{0} (text)", this.Feature.Name);
      this.style = new PaintStyling();

      // hardcoded for now
      this.style.Set("font-family", "Arial");

      this.LabelDefinition = this.RenderingProperties.Get<LabelDefinition>("text");

      this.Style.Set("font-color", this.RenderingProperties.Get<int>("text-color"));
      this.TextOpacity = this.RenderingProperties.Get<INumericZoomableValue>("text-opacity");
      this.Style.Set("font-family", this.RenderingProperties.Get<string>("font-family"));

      this.FontStretch = this.RenderingProperties.Get<INumericZoomableValue>("font-stretch");
      this.TextLetterSpacing = this.RenderingProperties.Get<INumericZoomableValue>("text-letter-spacing");
      this.TextLineSpacing = this.RenderingProperties.Get<INumericZoomableValue>("text-line-spacing");

      this.Style.Set("text-outline-color", this.RenderingProperties.Get<int>("text-halo-color"));
      this.TextOutlineOpacity = this.RenderingProperties.Get<INumericZoomableValue>("text-halo-opacity");
      this.TextOutlineWidth = this.RenderingProperties.Get<INumericZoomableValue>("text-halo-width");
      
      this.FontSize = this.RenderingProperties.Get<INumericZoomableValue>("font-size");

      this.TextDirection = this.RenderingProperties.Get<TextDirection>("text-direction");

      string fontWeight = this.RenderingProperties.Get<string>("font-weight");
      // Only the exact word "bold", in any letter case, turns bold on. Other weights or null leave
      // it off.
      this.Style.Set("font-bold", String.Compare(fontWeight, "bold", StringComparison.OrdinalIgnoreCase) == 0);

      string fontStyle = this.RenderingProperties.Get<string>("font-style");
      this.Style.Set("font-italic", String.Compare(fontStyle, "italic", StringComparison.OrdinalIgnoreCase) == 0);

      string textDecoration = this.RenderingProperties.Get<string>("text-decoration");
      this.Style.Set("font-underlined", String.Compare(textDecoration, "underline", StringComparison.OrdinalIgnoreCase) == 0);

      this.TextHorizontalOffset = this.RenderingProperties.Get<INumericZoomableValue>("text-offset-horizontal");
      this.TextVerticalOffset = this.RenderingProperties.Get<INumericZoomableValue>("text-offset-vertical");

      string theTextFunc = this.RenderingProperties.Get<string>("text-func");
      // With a text-func script present, the label definition is ignored when generating text.
      if (!String.IsNullOrEmpty(theTextFunc))
      {
        this.textFunc = scriptEngine.CreateScriptFromString(symbolData.ImportedPythonScript, theTextFunc);
      }


    } // TextElementBase()

    #endregion Constructors

    #region Properties (10)

    /// <summary>
    /// Gets the polylines that will be processed during text painting.
    /// </summary>
    /// <value>The polylines.</value>
    protected IList<IFeaturePolylineElement> Polylines
    {
      get { return this.polylines; }
    }

    /// <summary>
    /// Gets or sets the name of the text canvas's group.
    /// </summary>
    /// <value>The name of the text canvas's group.</value>
    protected string GroupName
    {
      get { return this.groupName; }
      set { this.groupName = value; }
    }

    /// <summary>
    /// Gets the script engine.
    /// </summary>
    /// <value>The script engine.</value>
    protected IPythonScriptEngine ScriptEngine
    {
      get { return this.scriptEngine; }
    }

    /// <summary>
    /// Gets the text func.
    /// </summary>
    /// <value>The text func.</value>
    protected IPythonScript TextFunc
    {
      get { return this.textFunc; }
    }

    /// <summary>
    /// Gets the Font size in which the text should be painted.
    /// </summary>
    /// <value>The size of the font, in points.</value>
    public INumericZoomableValue FontSize
    {
      get { return this.fontSize; }
      set { this.fontSize = value; }
    }

    /// <summary>
    /// Gets the style.
    /// </summary>
    /// <value>The style.</value>
    public PaintStyling Style
    {
      get { return this.style; }
    }

    /// <summary>
    /// Gets or sets the text horizontal offset.
    /// </summary>
    /// <value>The text horizontal offset.</value>
    public INumericZoomableValue TextHorizontalOffset
    {
      get { return this.textHorizontalOffset; }
      set { this.textHorizontalOffset = value; }
    }

    /// <summary>
    /// Gets the text outline.
    /// </summary>
    /// <value>The width of the text outline.</value>
    public INumericZoomableValue TextOutlineWidth
    {
      get { return this.textOutlineWidth; }
      set { this.textOutlineWidth = value; }
    }

    /// <summary>
    /// Gets or sets the label definition.
    /// </summary>
    /// <value>The label definition.</value>
    public LabelDefinition LabelDefinition
    {
      get { return this.labelDefinition; }
      set { this.labelDefinition = value; }
    }

    /// <summary>
    /// Gets the text direction.
    /// </summary>
    /// <value>The text direction.</value>
    /// <remarks>All points whose labels are drawn are treated as one continuous line 
    /// when determining how text should be placed relative to the drawing point.</remarks>
    /// <seealso cref="ElementOrientation" />
    public TextDirection TextDirection
    {
      get { return this.textDirection; }
      set { this.textDirection = value; }
    }

    /// <summary>
    /// Gets or sets the text vertical offset.
    /// </summary>
    /// <value>The text vertical offset.</value>
    public INumericZoomableValue TextVerticalOffset
    {
      get { return this.textVerticalOffset; }
      set { this.textVerticalOffset = value; }
    }

    #endregion Properties


    /// <summary>
    /// Gets or sets the font stretch.
    /// </summary>
    /// <value>The font stretch.</value>
    public INumericZoomableValue FontStretch
    {
      get { return this.fontStretch; }
      set { this.fontStretch = value; }
    }

    /// <summary>
    /// Gets or sets the text letter spacing.
    /// </summary>
    /// <value>The text letter spacing.</value>
    public INumericZoomableValue TextLetterSpacing
    {
      get { return this.textLetterSpacing; }
      set { this.textLetterSpacing = value; }
    }

    /// <summary>
    /// Gets or sets the text line spacing.
    /// </summary>
    /// <value>The text line spacing.</value>
    public INumericZoomableValue TextLineSpacing
    {
      get { return this.textLineSpacing; }
      set { this.textLineSpacing = value; }
    }

    /// <summary>
    /// Gets or sets text opacity.
    /// </summary>
    /// <value>The text opacity.</value>
    public INumericZoomableValue TextOpacity
    {
      get { return this.textOpacity; }
      set { this.textOpacity = value; }
    }

    /// <summary>
    /// Gets or sets the text outline opacity.
    /// </summary>
    /// <value>The text outline opacity.</value>
    public INumericZoomableValue TextOutlineOpacity
    {
      get { return this.textOutlineOpacity; }
      set { this.textOutlineOpacity = value; }
    }

    /// <summary>
    /// Determines whether text which starts/ends with right-to-left characters should
    /// be reversed before being physically printed.
    /// </summary>
    /// <value><c>true</c> if reverse; otherwise, <c>false</c>.</value>
    protected abstract bool ReverseRtlText
    {
      get;
    }

    /// <summary>
    /// Determines whether polyline direction should be ignored when merging the object polylines to continuous
    /// lines.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if polyline direction should be ignored when merging; otherwise,
    /// 	<c>false</c>.
    /// </value>
    protected abstract bool IgnorePolylineDirectionWhenMerging
    {
      get;
    }

    /// <summary>
    /// Prepares the polylines belonging to this element.
    /// </summary>
    /// <param name="context">The context.</param>
    protected void PreparePolylines(IMapRenderingContext context)
    {
      if (this.polylines == null)
      {
        // The filter drops segments without text. Segments whose texts are equal are merged into
        // one polyline. Both lambdas capture the first context passed in.
        this.polylines = this.Feature.GetPolylines(x => this.PolylineSegmentFilterFunc(context, x), (a, b) => this.PolylineSegmentMergeFunc(context, a, b), IgnorePolylineDirectionWhenMerging);
      }
    }

    #region Protected Methods (4)

    /// <summary>
    /// Filter function used when preparing polylines for painting.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="x">The tagged object to filter.</param>
    /// <returns>If true, object will be used in polyline preparation.</returns>
    protected bool PolylineSegmentFilterFunc(IMapRenderingContext context, ITaggedObject x)
    {
      // Segments with null or empty text take no part in the merge.
      return !String.IsNullOrEmpty(this.GetTextForPolyline(context, x));
    } // PolylineSegmentFilterFunc

    protected bool PolylineSegmentMergeFunc(IMapRenderingContext context, ITaggedObject a, ITaggedObject b)
    {
      string textA = this.GetTextForPolyline(context, a);
      string textB = this.GetTextForPolyline(context, b);

      // Ordinal string equality. Two null texts count as equal.
      return textA == textB;
    } // PolylineSegmentMergeFunc

    /// <summary>
    /// Gets the text for polyline.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="taggedObject">The tagged object.</param>
    /// <returns></returns>
    protected string GetTextForPolyline(IMapRenderingContext context, ITaggedObject taggedObject)
    {
      // The cache key is the tagged object itself, so the same object always gets its first
      // generated text, even if the context changes.
      if (!this.textsForPolylines.ContainsKey(taggedObject))
      {
        string text = this.GenerateLabelText(taggedObject, context);
        // Reversal happens before caching, so merge comparisons see reversed text too.
        if (text != null && this.ReverseRtlText && this.TextDirection == TextDirection.Rtl)
        {
          text = StringEx.Reverse(text);
        }

        this.textsForPolylines[taggedObject] = text;

        return text;
      }

      return this.textsForPolylines[taggedObject];
    } // GetTextForPolyline

    protected string GenerateLabelText(ITaggedObject taggedObject, IMapRenderingContext context)
    {
      string text = null;
      if (this.textFunc != null)
      {
        MapElementScriptingWrapper elementWrapper = new MapElementScriptingWrapper(taggedObject);

        // The script reads the current object as "e" and the rendering context as "c". Both are
        // overwritten on every call.
        this.textFunc.SetVariable("e", elementWrapper);
        this.textFunc.SetVariable("c", new MapRenderingContextWrapper(context));

        try
        {
          text = this.TextFunc.ExecuteScript<string>();
        }
        catch (PythonScriptException)
        {
          // The error count is kept on the context, so failures from all text elements add to the
          // same total.
          context.IncrementPythonErrorsCount();

          // Tenth failure rethrows to cancel rendering. Earlier failures give a null text and the
          // object gets no label.
          if (context.PythonErrorsCount >= 10) // 10 python errors during text painting - cancel rendering
          {
            throw;
          }
        }
      }
      else
      {
        try
        {
          text = this.LabelDefinition.GenerateText(taggedObject, context.LabelProcessingContext);
        }
        catch (LabelDefinitionProcessingException e)
        {
          // A definition failure only logs a warning and yields null, so the object is left
          // unlabeled.
          log.WarnFormat("Label definition '{0}' processing failed: {1}", this.LabelDefinition.OriginalDefinitionText, e.Message);
        }
      }
      return text;
    }

    #endregion Protected Methods
  } // TextElementBase
} // Karta.MapElements
