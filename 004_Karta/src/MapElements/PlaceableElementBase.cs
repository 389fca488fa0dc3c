/*
 * Computes where a symbol's shapes are drawn on the map for one feature, producing a list of
 * screen positions and angles that subclasses read through ShapePlacements. ConstructPlacements
 * clears that list and refills it from three sources: the feature's own points, positions along
 * its projected polylines, and the centres of its valid polygons. Polylines and polygon centres
 * are skipped in PointsOnly mode. ActualSize and ActualSpacing are read during construction, so
 * subclasses must set them before calling it. The polyline list is fetched from the feature once
 * and then reused on later calls.
 */
using System.Collections.Generic;
using Valtenor.Cartography;
using Valtenor.Geometry;
using Valtenor.Geometry.Algorithms.Polylines.Analysis;
using Valtenor.MapProjections;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Properties;
using Karta.MapControlling;
using Karta.Painting;
using Karta.RenderingRules;

namespace Karta.MapElements
{
  public abstract class PlaceableElementBase : MapElementUsingSymbolData
  {
    /// <summary>
    /// Resolved size and spacing in view units, set by subclasses and read by ConstructPlacements;
    /// unlike ShapeSize and ShapeSpacing they are not carried over by CopyToClone.
    /// </summary>
    private float actualSize;
    private float actualSpacing;
    /// <summary>
    /// Lazily filled from the feature on the first non-PointsOnly call and kept for later calls, so
    /// changes to the feature's polylines after that are not picked up.
    /// </summary>
    private IList<IFeaturePolylineElement> polylines;
    /// <summary>
    /// Rebuilt from scratch on each ConstructPlacements call; the list instance stays the same, so
    /// ShapePlacements always returns this object.
    /// </summary>
    private List<ShapePlacement> shapePlacements = new List<ShapePlacement>();
    
    /// <summary>
    /// Extra rotation in degrees or the caller's unit, used as is for points and polygon centres
    /// and as the Fixed angle or Flow offset on polylines.
    /// </summary>
    private float angle;
    public float Angle
    {
      get { return angle; }
      set { angle = value; }
    }

    private ElementPlacementMode elementPlacementMode;
    public ElementPlacementMode ElementPlacementMode
    {
      get { return elementPlacementMode; }
      set { elementPlacementMode = value; }
    }

    private ElementOrientation elementOrientation = ElementOrientation.Flow;
    public ElementOrientation ElementOrientation
    {
      get { return elementOrientation; }
      set { elementOrientation = value; }
    }

    private INumericZoomableValue shapeSize = new NumericZoomableValue( 10 );
    public INumericZoomableValue ShapeSpacing
    {
      get { return shapeSpacing; }
      set { shapeSpacing = value; }
    }

    private INumericZoomableValue shapeSpacing = new NumericZoomableValue( 2 );
    public INumericZoomableValue ShapeSize
    {
      get { return shapeSize; }
      set { shapeSize = value; }
    }

    protected PlaceableElementBase( SymbolData symbolData)
      : base( symbolData )
    {
    }

    protected float ActualSize
    {
      get { return actualSize; }
      set { actualSize = value; }
    }

    protected float ActualSpacing
    {
      get { return actualSpacing; }
      set { actualSpacing = value; }
    }

    protected IList<ShapePlacement> ShapePlacements
    {
      get { return shapePlacements; }
    }

    /// <summary>
    /// Fills shapePlacements for the current projection and viewport; must run after ActualSize and
    /// ActualSpacing have their values for this render.
    /// </summary>
    protected void ConstructPlacements( IMapRenderingContext context )
    {
      // The projection is chosen by the feature's SRID, so features in different coordinate
      // systems are projected correctly.
      IMapProjection proj = context.MapProjection.GetProjectionForSrid( Feature.Srid );

      shapePlacements.Clear();

      // generating points
      foreach ( var point in Feature.Points )
      {
        // Points hidden by the projection for the current shape size are dropped before
        // projecting.
        if ( proj.IsHidden( point.Point, actualSize ) )
          continue;

          PointF2 projPoint = proj.Project( point.Point );
          shapePlacements.Add( new ShapePlacement( projPoint.X, projPoint.Y, angle ) );
      }
      
      // generating linear elements
      if ( elementPlacementMode != ElementPlacementMode.PointsOnly )
      {
        if ( polylines == null )
          polylines = Feature.GetPolylines( x => true, ( a, b ) => true );

        foreach ( var poly in polylines )
        {
          // Polylines with fewer than two projected points cannot be analysed and get no
          // placements.
          IPointF2List ptList = CalculateViewPoints( poly, proj );

          if ( ptList.PointsCount >= 2 )
          {
            IPolylineAnalysis pa = new PolylineAnalysis();
            pa.AnalyzePolyline( ptList );

            // Center puts one shape at the polyline's centre point; any other mode repeats shapes
            // along the line.
            if ( elementPlacementMode == ElementPlacementMode.Center )
            {
              pa.OnCenterPoint( delegate( float x, float y, float pointAngle )
              {
                if ( context.Viewport.IsVisible( x, y, ActualSize ) )
                {
                  // Fixed ignores the line direction and uses Angle alone; Flow adds Angle to the
                  // local line angle, e.g. a segment at 30 with Angle 90 gives 120.
                  if ( elementOrientation == ElementOrientation.Fixed )
                    pointAngle = angle;
                  else
                    pointAngle += angle;

                  shapePlacements.Add( new ShapePlacement( x, y, pointAngle ) );
                }
              } );
            }
            else
            {
              // Shapes are spaced one size plus one spacing apart, e.g. size 10 and spacing 2 put
              // a shape every 12 units, starting from the offset PolylineElementsPlacement
              // computes.
              PolylineElementsPlacement placement = new PolylineElementsPlacement( pa, actualSize, actualSpacing );
              pa.OnPoints( placement.StartingOffset, (actualSize + actualSpacing), delegate( float x, float y, float pointAngle )
              {
                if ( context.Viewport.IsVisible( x, y, ActualSize ) )
                {
                  if ( elementOrientation == ElementOrientation.Fixed )
                    pointAngle = angle;
                  else
                    pointAngle += angle;

                  shapePlacements.Add( new ShapePlacement( x, y, pointAngle ) );
                }
              } );
            }
          }
        }
        
        // generating for polygon centers
        foreach ( IFeaturePolygonElement poly in Feature.Polygons )
        {
          // Invalid polygons get no centre placement; a multipolygon gets one shape per centre
          // point it lists.
          if ( poly.IsValidPolygon )
          {
            if ( poly.IsMultipolygon )
            {
              IFeatureMultipolygonElement mp = (IFeatureMultipolygonElement)poly;
              mp.ListAllCenterPoints().ForEachPoint( ( x, y ) => PlaceShape( context, proj, new PointD2( x, y ), this.ActualSize ) );
            }
            else
            {
              PlaceShape( context, proj, poly.CenterPoint, this.ActualSize );
            }
          }
        }
      }
    }

    /// <summary>
    /// Copies only configuration; size, spacing, cached polylines and placements are left for the
    /// clone to recompute.
    /// </summary>
    protected override void CopyToClone( MapElementUsingSymbolData clone )
    {
      PlaceableElementBase cloneToFill = (PlaceableElementBase)clone;

      base.CopyToClone( clone );

      cloneToFill.angle = this.angle;
      cloneToFill.elementPlacementMode = this.elementPlacementMode;
      cloneToFill.elementOrientation = this.elementOrientation;

      cloneToFill.shapeSize = this.shapeSize;
      cloneToFill.shapeSpacing = this.shapeSpacing;
    }

    /// <summary>
    /// Projects a geographic point and adds a shape with the fixed Angle only if the viewport shows
    /// it at the given size.
    /// </summary>
    private void PlaceShape( IMapRenderingContext context, IMapProjection proj, IPointD2 point, float shapeMaxCoord )
    {
      PointF2 projPoint = proj.Project( point );

      if ( context.Viewport.IsVisible( projPoint.X, projPoint.Y, shapeMaxCoord ) )
        shapePlacements.Add( new ShapePlacement( projPoint.X, projPoint.Y, angle ) );
    }

    private static IPointF2List CalculateViewPoints( IFeaturePolylineElement polyline, IMapProjection projection )
    {
      IPointD2List geoPoints = polyline.Points;
      return projection.Project( geoPoints, 1.5 );
    }
  }
}
