/*
 * Builds a system layer that draws highlighting over a FeatureQueryResults. The whole result
 * feature is drawn in wide, translucent red lines and circles. While an element is in focus, the
 * feature for that element is drawn again in narrower blue. Setting HighlightedFeature detaches
 * the layer from the previous results, raises a layer update and attaches to
 * ElementInFocusChanged, so focus changes also raise updates. Dispose detaches the handler and
 * drops the results, and the layer cannot be reloaded.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.Parsing;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;

using Karta.MapElements;
using Karta.RenderingRules;
using Karta.RenderingRules.Templating;
using Karta.RenderingRules.Templating.SymbolTemplates;

namespace Karta.DataSources
{
  public class HighlightLayer : MapDataLayerBase
  {
    #region Fields
    /// <summary>
    /// Guards Dispose so its cleanup runs at most once.
    /// </summary>
    private bool disposed;
    private FeatureQueryResults featureQueryResults;
    private RenderingPropertiesDictionary linePropertiesForWholeSet;
    private RenderingPropertiesDictionary pointPropertiesForWholeSet;
    private RenderingPropertiesDictionary linePropertiesForFeature;
    private RenderingPropertiesDictionary pointPropertiesForFeature;
    /// <summary>
    /// Kept so CloneLayer can build a new layer against the same registry.
    /// </summary>
    private readonly IRenderingPropertiesRegistry renderingPropertiesRegistry;
    #endregion

    public HighlightLayer(IRenderingPropertiesRegistry renderingPropertiesRegistry)
    {
      this.renderingPropertiesRegistry = renderingPropertiesRegistry;
      // One parsing context serves all four dictionaries below. The values are fixed, so every
      // layer starts with the same styles.
      var parsingContext = new ParsingContext();
      // Line style for the whole result set: width 10 at opacity 0.25, in red.
      this.linePropertiesForWholeSet = new RenderingPropertiesDictionary(renderingPropertiesRegistry);
      this.linePropertiesForWholeSet.ParseAndAddProperty("line-width", "10", parsingContext);
      this.linePropertiesForWholeSet.ParseAndAddProperty("line-opacity", "0.25", parsingContext);
      this.linePropertiesForWholeSet.ParseAndAddProperty("line-color", "red", parsingContext);

      this.pointPropertiesForWholeSet = new RenderingPropertiesDictionary(renderingPropertiesRegistry);
      // The shape is set directly as a ShapeType value rather than parsed from text.
      this.pointPropertiesForWholeSet.Set("shape", ShapeType.Circle);
      this.pointPropertiesForWholeSet.ParseAndAddProperty("shape-size", "14:20;16:30", parsingContext);
      this.pointPropertiesForWholeSet.ParseAndAddProperty("shape-mode", "points-only", parsingContext);
      this.pointPropertiesForWholeSet.ParseAndAddProperty("fill-opacity", "0.25", parsingContext);
      this.pointPropertiesForWholeSet.ParseAndAddProperty("fill-color", "red", parsingContext);
      this.pointPropertiesForWholeSet.ParseAndAddProperty("line-style", "none", parsingContext);


      // The focused-element styles mirror the whole-set ones but use blue. Their lines are half as
      // wide (5) and twice as opaque (0.5), so the focused element looks different from the set
      // highlight.
      this.linePropertiesForFeature = new RenderingPropertiesDictionary(renderingPropertiesRegistry);
      this.linePropertiesForFeature.ParseAndAddProperty("line-width", "5", parsingContext);
      this.linePropertiesForFeature.ParseAndAddProperty("line-opacity", "0.5", parsingContext);
      this.linePropertiesForFeature.ParseAndAddProperty("line-color", "blue", parsingContext);

      this.pointPropertiesForFeature = new RenderingPropertiesDictionary(renderingPropertiesRegistry);
      this.pointPropertiesForFeature.Set("shape", ShapeType.Circle);
      this.pointPropertiesForFeature.ParseAndAddProperty("shape-size", "14:20;16:30", parsingContext);
      this.pointPropertiesForFeature.ParseAndAddProperty("shape-mode", "points-only", parsingContext);
      this.pointPropertiesForFeature.ParseAndAddProperty("fill-opacity", "0.25", parsingContext);
      this.pointPropertiesForFeature.ParseAndAddProperty("fill-color", "blue", parsingContext);
      this.pointPropertiesForFeature.ParseAndAddProperty("line-style", "none", parsingContext);
    }

    public FeatureQueryResults HighlightedFeature
    {
      get { return this.featureQueryResults; }
      // The handler comes off the old results before the field is overwritten, otherwise the old
      // results would keep calling into this layer. Null is allowed and clears the highlight.
      set
      {
        this.UnsubscribeToElementInFocusChangedEvent();
        this.featureQueryResults = value;
        this.InvokeMapDataLayerUpdated();
        if (this.featureQueryResults != null)
        {
          this.featureQueryResults.ElementInFocusChanged += this.OnFeatureElementInFocusChanged;
        }
      }
    }

    #region Overrides of MapDataLayerBase

    public override BoundingBox BoundingBox
    {
      get
      {
        // With nothing highlighted the box is BoundingBox.Zero; otherwise it is the feature's
        // Bounds in the feature's Srid.
        return this.featureQueryResults != null ? new BoundingBox(this.featureQueryResults.Feature.Srid, this.featureQueryResults.Feature.Bounds) : BoundingBox.Zero;
      }
    }

    public override string Description
    {
      get { return "Map highlighting"; }
    }

    public override bool IsReloadable
    {
      get { return false; }
    }

    public override bool IsSystem
    {
      get { return true; }
    }

    public override bool UsesWeb
    {
      get { return false; }
    }

    public override IMapDataLayer CloneLayer()
    {
      var clone = new HighlightLayer(this.renderingPropertiesRegistry);
      this.CopyToClone(clone);
      clone.featureQueryResults = this.featureQueryResults;
      // The field is already set directly just above, so the setter's unsubscribe removes a
      // handler that was never added, which C# events ignore. The setter then subscribes the clone
      // to the shared results, so the clone also raises updates on focus changes.
      clone.HighlightedFeature = this.HighlightedFeature;
      // The clone gets the same results object and the same four dictionaries by reference. These
      // replace the equal dictionaries its constructor already built.
      clone.linePropertiesForFeature = linePropertiesForFeature;
      clone.linePropertiesForWholeSet = linePropertiesForWholeSet;
      clone.pointPropertiesForFeature = pointPropertiesForFeature;
      clone.pointPropertiesForWholeSet = this.pointPropertiesForWholeSet;
      return clone;
    }

    public override void RegisterPaintingSlots(IMapPaintingSlotsRegistry mapPaintingSlotsRegistry)
    {
      // Nothing is registered while no results are set.
      if (this.featureQueryResults != null)
      {
        // The whole result feature is drawn twice, as lines and as shapes, both at painting cycle
        // 950 and for the full range 0 to int.MaxValue.
        var pointData = new SymbolData(this.featureQueryResults.Feature, this, this.pointPropertiesForWholeSet, null);
        var lineData = new SymbolData(this.featureQueryResults.Feature, this, this.linePropertiesForWholeSet, null);

        var lineTemplate = new LineSymbolTemplate() { PaintingCycle = 950 };
        lineTemplate.GenerateMapElements(mapPaintingSlotsRegistry, lineData, 0, int.MaxValue);

        var shapeTemplate = new ShapeSymbolTemplate() { PaintingCycle = 950 };
        shapeTemplate.GenerateMapElements(mapPaintingSlotsRegistry, pointData, 0, int.MaxValue);

        // FeatureForFocusedElement is drawn only when the results have a focused element. It uses
        // the blue feature styles, the same cycle and range, and fresh template objects for this
        // second pass.
        if (this.featureQueryResults.ElementInFocus != null)
        {
          pointData = new SymbolData(this.featureQueryResults.FeatureForFocusedElement, this, this.pointPropertiesForFeature, null);
          lineData = new SymbolData(this.featureQueryResults.FeatureForFocusedElement, this, this.linePropertiesForFeature, null);
          lineTemplate = new LineSymbolTemplate() { PaintingCycle = 950 };
          lineTemplate.GenerateMapElements(mapPaintingSlotsRegistry, lineData, 0, int.MaxValue);
          shapeTemplate = new ShapeSymbolTemplate() { PaintingCycle = 950 };
          shapeTemplate.GenerateMapElements(mapPaintingSlotsRegistry, pointData, 0, int.MaxValue);
        }
      }
    }

    public override void Reload(ITaskExecutionContext taskExecutionContext)
    {
      // Matches IsReloadable returning false.
      throw new NotSupportedException();
    }

    public override string ToString()
    {
      return this.Description;
    }

    protected override void Dispose(bool disposing)
    {
      // Only a managed dispose (disposing true) detaches the handler and drops the results. Either
      // way the flag is set, so later calls do nothing.
      if (!this.disposed)
      {
        if (disposing)
        {
          this.UnsubscribeToElementInFocusChangedEvent();
          this.featureQueryResults = null;
        }
        this.disposed = true;
      }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// A focus change inside the highlighted results only needs a layer update, because the styles
    /// and the feature stay the same.
    /// </summary>
    private void OnFeatureElementInFocusChanged(object sender, FeatureElementEventArgs e)
    {
      this.InvokeMapDataLayerUpdated();
    }

    private void UnsubscribeToElementInFocusChangedEvent()
    {
      // Null-safe so it can run before any results were set, as happens in the setter and in
      // Dispose.
      if (this.featureQueryResults != null)
      {
        this.featureQueryResults.ElementInFocusChanged -= this.OnFeatureElementInFocusChanged;
      }
    }
    #endregion
  }
}
