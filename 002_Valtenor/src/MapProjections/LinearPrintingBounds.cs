/*
 * Keeps the map area to be printed for a linear projection, along with the map scale, paper, map
 * center and a definition mode. It also builds the separate projection, virtual viewport and
 * navigator used for printing. In FixedMapArea mode the bounds come from a string, rectangular
 * geometry bounds or view coordinates, and the scale and center are read back after zooming a 1000
 * by 1000 viewport to them. In FixedPaperSize mode the paper size, scale and center set the
 * viewport size, and the bounds are read back from it. Most changes raise PrintingBoundsChanged;
 * ChangePaper outside FixedPaperSize mode only stores the paper. A Set method must run before
 * ChangePrintingBoundsUsingViewBounds or ConstructPrintingProjection, since both use the printing
 * navigator.
 */
using System;
using Valtenor.Cartography;
using Valtenor.Cartography.Printing;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;


namespace Valtenor.MapProjections
{
  public class LinearPrintingBounds : IPrintingBounds
  {
    /// <summary>
    /// The paper starts as a new Paper and definitionMode keeps its default enum value; no bounds,
    /// scale or printing projection exist until a Set method runs.
    /// </summary>
    public LinearPrintingBounds(LinearProjectionBase projection)
    {
      this.projection = projection;
      this.paper = new Paper();
    }

    public Bounds2 MapBounds
    {
      get { return this.mapBounds; }
    }
    public double? MapScale
    {
      get { return this.mapScale; }
    }
    public Paper Paper
    {
      get { return this.paper; }
    }
    public PrintingBoundsDefinitionMode DefinitionMode
    {
      get { return this.definitionMode; }
    }

    /// <summary>
    /// Projects the stored map bounds through the main projection, not the printing one; because
    /// that projection flips Y, the min map point lands at the larger view Y.
    /// </summary>
    public Bounds2 ViewRectangle
    {
      get
      {
        PointF2 minViewPoint = this.projection.Project(this.mapBounds.MinPoint);
        PointF2 maxViewPoint = this.projection.Project(this.mapBounds.MaxPoint);
        return new Bounds2(minViewPoint, maxViewPoint);
      }
    }
    /// <summary>
    /// A new RectangularGeometryBounds is built on each read, tagged with the main projection's
    /// coordinate SRID.
    /// </summary>
    public IGeometryBounds GeoBounds
    {
      get { return new RectangularGeometryBounds(this.projection.CoordinateSrid, this.MapBounds); }
    }

    public IPointD2 MapCenter
    {
      get { return this.lastMapCenter; }
    }

    public event EventHandler PrintingBoundsChanged;

    /// <summary>
    /// Page breaking is not supported by this bounds type; every call throws NotSupportedException.
    /// </summary>
    public bool BreakIntoPages(ITaskExecutionContext taskExecutionContext, Paper forPaper, double mapScale, double overlapFactor, Func<int, int, bool> pageBreaksFilter, Action<int, int, IPrintingBounds> pageAction)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Switching to FixedPaperSize rebuilds the printing setup from the current paper, scale and
    /// center, so a map scale must already be stored or mapScale.Value throws; in that case
    /// subscribers get the change event from SetPaperAndMapScale and again from this method.
    /// </summary>
    public void ChangeDefinitionMode(PrintingBoundsDefinitionMode definitionMode)
    {
      this.definitionMode = definitionMode;
      if (definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize)
      {
        this.SetPaperAndMapScale(this.paper, this.mapScale.Value, this.lastMapCenter);
      }
      this.RaiseOnChangeEvent();
    }
    /// <summary>
    /// Only valid in FixedPaperSize mode; it rebuilds the printing viewport and bounds at the new
    /// scale around the last center, and the event is raised inside SetPaperAndMapScale.
    /// </summary>
    public void ChangeMapScale(double mapScale)
    {
      if (this.definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize)
      {
        this.SetPaperAndMapScale(this.paper, mapScale, this.lastMapCenter);
      }
      else throw new NotSupportedException();
    }
    /// <summary>
    /// In FixedPaperSize mode a new paper changes the viewport size and therefore the printed map
    /// bounds; in the other modes the paper is only stored and no event is raised.
    /// </summary>
    public void ChangePaper(Paper paper)
    {
      if (this.definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize)
      {
        this.SetPaperAndMapScale(paper, this.mapScale.Value, this.lastMapCenter);
      }
      else
      {
        this.paper = paper;
      }
    }
    /// <summary>
    /// Any of the four view coordinates may be null to keep that edge. Each one is unprojected
    /// through the main projection with the other axis set to 0. Since that projection's Y grows
    /// downward, minY sets the map MaxY and maxY sets MinY. The mode is left as it is, and the
    /// printing navigator and map bounds must already exist.
    /// </summary>
    public void ChangePrintingBoundsUsingViewBounds(float? minX, float? minY, float? maxX, float? maxY)
    {
      if (minX.HasValue)
      {
        PointD2 unprojectedPoint = this.projection.Unproject(new PointF2(minX.Value, 0));
        this.mapBounds.MinX = unprojectedPoint.X;
      }
      if (maxX.HasValue)
      {
        PointD2 unprojectedPoint = this.projection.Unproject(new PointF2(maxX.Value, 0));
        this.mapBounds.MaxX = unprojectedPoint.X;
      }
      if (minY.HasValue)
      {
        PointD2 unprojectedPoint = this.projection.Unproject(new PointF2(0, minY.Value));
        this.mapBounds.MaxY = unprojectedPoint.Y;
      }
      if (maxY.HasValue)
      {
        PointD2 unprojectedPoint = this.projection.Unproject(new PointF2(0, maxY.Value));
        this.mapBounds.MinY = unprojectedPoint.Y;
      }
      // Refits the existing printing viewport to the edited bounds, then reads the scale and
      // center back from it.
      this.printingNavigator.ZoomToArea(this.mapBounds, 1);
      this.RefreshMapScaleAndCenterInfo();
      this.RaiseOnChangeEvent();
    }
    public void Clear()
    {
      this.definitionMode = PrintingBoundsDefinitionMode.Uninitialized;
      this.RaiseOnChangeEvent();
    }
    /// <summary>
    /// Map bounds, paper and center are copied into new objects, while the main projection and the
    /// printing projection, viewport and navigator are assigned as they are, so the clone shares
    /// those printing objects until one side rebuilds them.
    /// </summary>
    public IPrintingBounds Clone()
    {
      LinearPrintingBounds clone = new LinearPrintingBounds(this.projection);
      if (this.mapBounds != null) clone.mapBounds = this.mapBounds.Clone();
      clone.mapScale = this.mapScale;
      clone.paper = this.paper.Clone();
      clone.definitionMode = this.definitionMode;
      if (this.lastMapCenter != null) clone.lastMapCenter = new PointD2(this.lastMapCenter);
      clone.printingProjection = this.printingProjection;
      clone.printingViewport = this.printingViewport;
      clone.printingNavigator = this.printingNavigator;
      clone.gridCols = this.gridCols;
      clone.gridRows = this.gridRows;
      return clone;
    }
    /// <summary>
    /// Fits the printing viewport to the request and returns it with its projection and navigator.
    /// In FixedMapArea mode exactly one of width, height, zoom or mapScale must be given. In
    /// FixedPaperSize mode width and height are rejected and zoom and mapScale are optional; if
    /// both are given, the map scale is applied after the zoom. Map scales use 100 PPI throughout.
    /// </summary>
    public PrintingProjectionData ConstructPrintingProjection(float? width, float? height, double? zoom, double? mapScale, float renderingScale)
    {
      switch (this.definitionMode)
      {
        case PrintingBoundsDefinitionMode.Uninitialized:
          throw new InvalidOperationException("The printing bounds were not initialized.");
        case PrintingBoundsDefinitionMode.FixedMapArea:
          if (width.HasValue && height.HasValue) throw new ArgumentException("You cannot specify both the width and the height of the viewport in the FixedMapArea mode.");
          else
            if (width.HasValue)
            {
              if (zoom.HasValue) throw new ArgumentException("You cannot specify both the width of the viewport and the zoom level.");
              if (mapScale.HasValue) throw new ArgumentException("You cannot specify both the width of the viewport and the map scale.");
              // changing the size of the printing viewport
              this.printingViewport.Resize(width.Value, 10000);
              this.printingNavigator.ZoomToArea(this.mapBounds, 1);
              // changing the size of the printing viewport again to include the map bounds
              this.ResizeViewportToFitMapBounds();
            }
            else
              if (height.HasValue)
              {
                if (zoom.HasValue) throw new ArgumentException("You cannot specify both the height of the viewport and the zoom level.");
                if (mapScale.HasValue) throw new ArgumentException("You cannot specify both the height of the viewport and the map scale.");
                // changing the size of the printing viewport
                this.printingViewport.Resize(100000, height.Value);
                this.printingNavigator.ZoomToArea(this.mapBounds, 1);
                // changing the size of the printing viewport again to include the map bounds
                this.ResizeViewportToFitMapBounds();
              }
              else
                if (zoom.HasValue)
                {
                  // changing map scale through setting the zoom
                  this.printingNavigator.SetZoom(zoom.Value);
                  // The zoom is set first so the bounds are projected at that zoom when the
                  // viewport is sized, then set again once the viewport has its new size.
                  this.ResizeViewportToFitMapBounds();
                  this.printingNavigator.SetZoom(zoom.Value);
                }
                else
                  if (mapScale.HasValue)
                  {
                    // the map scale is set and the viewport is fixed by the map area - using the PPI of 100
                    this.printingNavigator.SetMapScale(mapScale.Value, 100);
                    // As with zoom, the scale is used to size the viewport and is then set again
                    // for the resized viewport.
                    this.ResizeViewportToFitMapBounds();
                    this.printingNavigator.SetMapScale(mapScale.Value, 100);
                  }
                  else throw new InvalidOperationException("You have to set one of the parameters in this mode.");
          break;
        case PrintingBoundsDefinitionMode.FixedPaperSize:
          if (width.HasValue || height.HasValue) throw new ArgumentException("You cannot specify the width or the height of the viewport in the FixedPaperSize mode.");
          if (zoom.HasValue) this.printingNavigator.SetZoom(zoom.Value);
          if (mapScale.HasValue) this.printingNavigator.SetMapScale(mapScale.Value, 100);
          break;
      }
      // The rendering scale is stored on the viewport in every mode before the data is returned.
      this.printingViewport.RenderingScale = renderingScale;
      return new PrintingProjectionData(this.printingProjection, this.printingViewport, this.printingNavigator, renderingScale);
    }
    /// <summary>
    /// Only valid in FixedPaperSize mode; the viewport size and scale stay the same and the bounds
    /// are recomputed around the new center.
    /// </summary>
    public void MoveMapCenter(IPointD2 mapCenter)
    {
      if (this.definitionMode == PrintingBoundsDefinitionMode.FixedPaperSize)
      {
        this.SetPaperAndMapScale(this.paper, this.mapScale.Value, mapCenter);
      }
      else throw new NotSupportedException();
    }

    /// <summary>
    /// Switches to FixedMapArea with bounds parsed from the string, so the scale and center are
    /// derived from a freshly built printing viewport.
    /// </summary>
    public void SetBoundsDefinition(string boundsDefinition)
    {
      this.mapBounds = Bounds2.Parse(boundsDefinition);
      this.SetFixedMapAreaMode();
      this.RaiseOnChangeEvent();
    }
    /// <summary>
    /// The bounds must already be in the main projection's coordinate SRID; no transformation is
    /// done, and a mismatch throws.
    /// </summary>
    public void SetBoundsUsingRectangularGeometryBounds(RectangularGeometryBounds geoBounds)
    {
      if (geoBounds.Srid != this.projection.CoordinateSrid) throw new InvalidOperationException("Different SRIDs");
      this.mapBounds = geoBounds.Bounds;
      this.SetFixedMapAreaMode();
      this.RaiseOnChangeEvent();
    }

    /// <summary>
    /// Builds a new printing viewport, projection and navigator on each call. Width example: a
    /// paper printing width of 190 gives 190 / 1000 * 3937.0078740157483 ≈ 748.03, rounded to 748
    /// pixels. The map is centered before the scale is set. The printed bounds are then read from
    /// the printing projection's clipping bounds, which must be RectangularGeometryBounds for the
    /// cast to succeed.
    /// </summary>
    public void SetPaperAndMapScale(Paper paper, double mapScale, IPointD2 mapCenter)
    {
      this.paper = paper;
      this.definitionMode = PrintingBoundsDefinitionMode.FixedPaperSize;
      this.lastMapCenter = mapCenter;
      this.mapScale = mapScale;
      // calculating the printing viewport width
      int printingViewportWidth = (int)Math.Round(paper.PaperPrintingWidth / 1000.0 * 3937.0078740157483);
      // calculating the printing viewport height
      int printingViewportHeight = (int)Math.Round(paper.PaperPrintingHeight / 1000.0 * 3937.0078740157483);
      // setting up the printing data
      this.printingViewport = new VirtualMapViewport(printingViewportWidth, printingViewportHeight);
      this.printingProjection = this.projection.CreateCopy(this.printingViewport);
      this.printingNavigator = (LinearNavigator)this.printingProjection.CreateNavigator();
      this.printingNavigator.CenterMapOnPoint(mapCenter);
      this.printingNavigator.SetMapScale(mapScale, 100);
      // setting the map bounds
      this.mapBounds = ((RectangularGeometryBounds)this.printingProjection.GetMapClippingBounds()).Bounds;
      // raising the event
      this.RaiseOnChangeEvent();
    }
    /// <summary>
    /// Sets printing bounds to equal the given bounds on the projection, making the printing mode <see cref="PrintingBoundsDefinitionMode.FixedMapArea"/>.
    /// </summary>
    /// <param name="minX">Minimum X in abstract device units.</param>
    /// <param name="minY">Minimum Y in abstract device units.</param>
    /// <param name="maxX">Maximum X in abstract device units.</param>
    /// <param name="maxY">Maximum Y in abstract device units.</param>
    public void SetPrintingBoundsUsingViewBounds(float minX, float minY, float maxX, float maxY)
    {
      // Unlike ChangePrintingBoundsUsingViewBounds, all four edges are required and the printing
      // viewport is rebuilt; minY maps to MaxY because view Y grows downward.
      this.mapBounds = new Bounds2();
      PointD2 unprojectedPoint;
      unprojectedPoint = this.projection.Unproject(new PointF2(minX, 0));
      this.mapBounds.MinX = unprojectedPoint.X;
      unprojectedPoint = this.projection.Unproject(new PointF2(maxX, 0));
      this.mapBounds.MaxX = unprojectedPoint.X;
      unprojectedPoint = this.projection.Unproject(new PointF2(0, minY));
      this.mapBounds.MaxY = unprojectedPoint.Y;
      unprojectedPoint = this.projection.Unproject(new PointF2(0, maxY));
      this.mapBounds.MinY = unprojectedPoint.Y;
      this.SetFixedMapAreaMode();
      this.RaiseOnChangeEvent();
    }
    public string ToBoundsDefinition()
    {
      return mapBounds.ToString();
    }

    /// <summary>
    /// The 1000 by 1000 viewport only serves to derive a map scale and center from the bounds;
    /// ConstructPrintingProjection resizes it later.
    /// </summary>
    private void SetFixedMapAreaMode()
    {
      this.definitionMode = PrintingBoundsDefinitionMode.FixedMapArea;
      this.printingViewport = new VirtualMapViewport((float)1000, 1000);
      this.printingProjection = this.projection.CreateCopy(printingViewport);
      this.printingNavigator = (LinearNavigator)this.printingProjection.CreateNavigator();
      this.printingNavigator.ZoomToArea(this.mapBounds, 1);
      this.RefreshMapScaleAndCenterInfo();
    }
    /// <summary>
    /// Absolute differences are needed because Y is flipped between map and view, so the max point
    /// projects above the min point.
    /// </summary>
    private void ResizeViewportToFitMapBounds()
    {
      PointF2 maxViewPoint = this.printingProjection.Project(this.mapBounds.MaxPoint);
      PointF2 minViewPoint = this.printingProjection.Project(this.mapBounds.MinPoint);
      this.printingViewport.Resize(Math.Abs(maxViewPoint.X - minViewPoint.X), Math.Abs(maxViewPoint.Y - minViewPoint.Y));
    }
    private void RaiseOnChangeEvent()
    {
      if (this.PrintingBoundsChanged != null) this.PrintingBoundsChanged(this, EventArgs.Empty);
    }
    /// <summary>
    /// Reads the scale at 100 PPI and the center from the printing projection's observer, replacing
    /// the stored center object.
    /// </summary>
    private void RefreshMapScaleAndCenterInfo()
    {
      this.mapScale = this.printingNavigator.GetMapScale(100);
      this.lastMapCenter = new PointD2(this.printingProjection.Observer.GetParameter<double>(ObserverParameterKeys.CenterX), this.printingProjection.Observer.GetParameter<double>(ObserverParameterKeys.CenterY));
    }

    private readonly LinearProjectionBase projection;
    private Bounds2 mapBounds;
    private double? mapScale;
    private Paper paper;
    private PrintingBoundsDefinitionMode definitionMode;
    private IPointD2 lastMapCenter;
    private int gridCols = 1;
    private int gridRows = 1;
    /// <summary>
    /// The printing projection, viewport and navigator are replaced together by SetFixedMapAreaMode
    /// and SetPaperAndMapScale, and stay null until one of them runs.
    /// </summary>
    private IMapProjectionSystem printingProjection;
    private VirtualMapViewport printingViewport;
    private LinearNavigator printingNavigator;
  }
}
