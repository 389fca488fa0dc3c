/*
 * Draws the printing area of a map as a dashed rectangle with extended edge lines and, in
 * interactive rendering, registers handles so the user can drag, resize or clear it. The rectangle
 * comes from a scripting parameter and is drawn only when that parameter was explicitly set and
 * rendering is interactive. Paint must run before highlighting or dragging, because it records the
 * view rectangle and the element bounds those later calls read. Moves and resizes are never
 * applied directly: they are wrapped in commands handed to the script executor. The control areas
 * and the context menu are built once in the constructor and reused across renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Cartography.Printing;
using Valtenor.Common.Commands;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Deska.Scripting;
using Deska.Texo.Menus;
using Karta.Commands;
using Karta.MapControlling;
using Karta.Painting;
using Karta.RenderingRules;
using Karta.Scripting.Parameters;

namespace Karta.MapElements
{
  public class PrintingBoundsMapElement : IPaintableMapElement, IResizableTouchableMapElement
  {
    #region Module-level fields

    /// <summary>
    /// Returned as OwnerLayerId so the layer holding this element can be identified.
    /// </summary>
    private readonly int layerId;
    private readonly PrintingBoundsScriptingParameter printingBoundsScriptingParameter;
    private readonly IScriptExecutor scriptExecutor;

    private PaintStyling thickStyle;
    private PaintStyling mediumStyle;
    private PaintStyling thinStyle;

    /// <summary>
    /// View-space rectangle from the last Paint; read by the decoration, the touchable areas and
    /// Highlight.
    /// </summary>
    private Bounds2 rectViewBounds;

    private VerticalResizeControlArea topEdge;
    private VerticalResizeControlArea bottomEdge;
    private HorizontalResizeControlArea leftEdge;
    private HorizontalResizeControlArea rightEdge;
    private TopLeftResizeHandleControlArea nwHandle;
    private BottomLeftResizeHandleControlArea swHandle;
    private TopRightResizeHandleControlArea neHandle;
    private BottomRightResizeHandleControlArea seHandle;
    private MovableRectangularControlArea moveBox;

    /// <summary>
    /// Inclusive view bounds recorded by RegisterTouchables and passed to the move command; only
    /// updated during interactive, non-high-speed renders.
    /// </summary>
    private Bounds2 elementViewBounds;

    private readonly List<MenuItem> menuItems = new List<MenuItem>();

    #endregion

    #region Constructors

    /// <summary>
    /// The three dashed styles differ only in pen width (3, 2 and 1); the control areas and menu
    /// are created here so every render reuses the same instances.
    /// </summary>
    public PrintingBoundsMapElement( int layerId, PrintingBoundsScriptingParameter printingBoundsScriptingParameter, IScriptExecutor scriptExecutor )
    {
      this.layerId = layerId;
      this.printingBoundsScriptingParameter = printingBoundsScriptingParameter;
      this.scriptExecutor = scriptExecutor;

      this.thickStyle = new PaintStyling();
      thickStyle.Set( "pen-color", 255 );
      thickStyle.Set( "pen-opacity", 0.75f );
      thickStyle.Set( "pen-width", 3f );
      thickStyle.Set( "line-style", DashStyle.Dash );
      thickStyle.Set( "painting-smoothing-antialiased", false );

      this.mediumStyle = new PaintStyling();
      mediumStyle.Set( "pen-color", 255 );
      mediumStyle.Set( "pen-opacity", 0.75f );
      mediumStyle.Set( "pen-width", 2f );
      mediumStyle.Set( "line-style", DashStyle.Dash );
      mediumStyle.Set( "painting-smoothing-antialiased", false );


      this.thinStyle = new PaintStyling();
      thinStyle.Set( "pen-color", 255 );
      thinStyle.Set( "pen-opacity", 0.75f );
      thinStyle.Set( "pen-width", 1f );
      thinStyle.Set( "line-style", DashStyle.Dash );
      thinStyle.Set( "painting-smoothing-antialiased", false );

      SetupControlAreas();
      PrepareContextMenuItems();
    }

    #endregion

    #region IPaintableMapElement Members

    public int OwnerLayerId
    {
      get { return layerId; }
    }

    public IPrintingBounds PrintingBounds
    {
      get { return printingBoundsScriptingParameter.FetchPrintingBounds(); }
    }

    /// <summary>
    /// Resize handles use this to keep proportions when the bounds are defined as a centre with a
    /// fixed size.
    /// </summary>
    public bool PreserveAspectRatio
    {
      get { return printingBoundsScriptingParameter.FetchPrintingBounds().DefinitionMode == PrintingBoundsDefinitionMode.CenterWithFixedSize; }
    }

    public Bounds2 ElementViewBounds
    {
      get { return elementViewBounds; }
    }

    /// <summary>
    /// The printing bounds object itself is what editors receive, not this element.
    /// </summary>
    public Object EditableObject
    {
      get { return PrintingBounds; }
    }

    public IGeometryBounds ElementGeoBounds
    {
      get { return printingBoundsScriptingParameter.FetchPrintingBounds().GeoBounds; }
    }

    /// <summary>
    /// Order matters: the main rectangle sets rectViewBounds before decoration and touchables use
    /// it.
    /// </summary>
    public void Paint( IMapRenderingContext context )
    {
      // Nothing is drawn for non-interactive output such as printing or export.
      if ((context.MapRenderingSettings.Options & MapRenderingOptions.Interactive) == 0 )
        return;

      if ( !printingBoundsScriptingParameter.IsExplicitlySet )
        return;

      IPrintingBounds printingBounds = printingBoundsScriptingParameter.FetchPrintingBounds();

      RenderMainRectangle( context, printingBounds );
      RenderDecoration( context );
      RegisterTouchables( context );
    }

    /// <summary>
    /// The element is not able to add any labels.
    /// </summary>
    public void CollectLabels( LabelPlacementProblem labels, IMapRenderingContext context )
    {
    }

    /// <summary>
    /// The element has no labels on board, nothing to do.
    /// </summary>
    public void PaintLabels( LabelPlacementSolution labels, IMapRenderingContext context )
    {
    }

    /// <summary>
    /// This element is not rendered in cloned form, so cloning is refused.
    /// </summary>
    public IPaintableMapElement CloneElementForRendering()
    {
      throw new NotSupportedException();
    }

    public IPointD2List ListElementEdges( IMapProjectionSystem mapProjection )
    {
      throw new NotSupportedException();
    }

    public IList<MenuItem> ListElementMenuItems()
    {
      return menuItems;
    }

    #endregion

    #region IMapElement Members

    /// <summary>
    /// Uses the rectangle from the last Paint; before any Paint the bounds are the field's default
    /// value.
    /// </summary>
    public void Highlight( IDisplayHighlighter displayHighlighter )
    {
      displayHighlighter.DrawHighlightRectangle( (int)rectViewBounds.MinX, (int)rectViewBounds.MinY,
                                                 (int)rectViewBounds.DeltaX, (int)rectViewBounds.DeltaY );
     }

    public void Unhighlight( IDisplayHighlighter displayHighlighter )
    {
      displayHighlighter.ClearPreviousHighlightRectangle();
    }

    #endregion

    #region IResizableTouchableMapElement Members

    /// <summary>
    /// Both the current element bounds and the drag delta go into the command, which the executor
    /// runs so the change goes through the scripting layer.
    /// </summary>
    public void MoveElement( IPointF2 anchorPoint, IPointF2 delta )
    {
      MovePrintingBoundsCommand cmd = new MovePrintingBoundsCommand( printingBoundsScriptingParameter.FetchPrintingBounds(), elementViewBounds, delta );
      this.scriptExecutor.ExecuteCommand( cmd );
    }

    /// <summary>
    /// Null arguments are passed on unchanged to the command, so an edge left null is one the
    /// caller did not move.
    /// </summary>
    public void ResizeElement( float? minX, float? minY, float? maxX, float? maxY )
    {
      ResizePrintingBoundsCommand cmd = new ResizePrintingBoundsCommand( printingBoundsScriptingParameter.FetchPrintingBounds(), minX, minY, maxX, maxY );
      this.scriptExecutor.ExecuteCommand( cmd );
    }

    #endregion

    #region Helper methods

    /// <summary>
    /// Creates new control areas each time it is called; the constructor calls it once, and a later
    /// call replaces the areas registered on the next render.
    /// </summary>
    public void SetupControlAreas()
    {
      topEdge = new TopResizeControlArea( this );
      bottomEdge = new BottomResizeControlArea( this );
      leftEdge = new LeftResizeControlArea( this );
      rightEdge = new RightResizeControlArea( this );
      nwHandle = new TopLeftResizeHandleControlArea( this );
      neHandle = new TopRightResizeHandleControlArea( this );
      swHandle = new BottomLeftResizeHandleControlArea( this );
      seHandle = new BottomRightResizeHandleControlArea( this );
      // The move box takes 20 as its extra argument.
      moveBox = new MovableRectangularControlArea( this, 20 );
    }

    private void RenderMainRectangle( IMapRenderingContext context, IPrintingBounds printingBounds )
    {
      this.rectViewBounds = printingBounds.ViewRectangle;

      context.Painter.BeginGroup( "printing bounds - main", this.thickStyle );

      context.Painter.PaintRectangle( PaintOperation.Outline,
                                      (float)rectViewBounds.MinX, (float)rectViewBounds.MinY,
                                      (float)rectViewBounds.DeltaX, (float)rectViewBounds.DeltaY );
    }

    /// <summary>
    /// Each edge line overshoots both corners by 20 view units, e.g. MinX 100 and MaxX 300 draw the
    /// top line from 80 to 320.
    /// </summary>
    private void RenderDecoration( IMapRenderingContext context )
    {
      context.Painter.BeginGroup( "printing bounds - decoration", thinStyle );

      // One two-point array is reused for all four lines, so c is reset before each pair.
      PointF2Array points = new PointF2Array( 2 );

      int offset = 20;
      int c = 0;

      // top edge left and right
      points.SetPoint( c++, (float)rectViewBounds.MinX - offset, (float)rectViewBounds.MinY );
      points.SetPoint( c++, (float)rectViewBounds.MaxX + offset, (float)rectViewBounds.MinY );
      context.Painter.DrawLines( points );

      // left edge top and bottom
      c = 0;
      points.SetPoint( c++, (float)rectViewBounds.MinX, (float)rectViewBounds.MinY - offset );
      points.SetPoint( c++, (float)rectViewBounds.MinX, (float)rectViewBounds.MaxY + offset );
      context.Painter.DrawLines( points );

      // bottom edge left and right
      c = 0;
      points.SetPoint( c++, (float)rectViewBounds.MinX - offset, (float)rectViewBounds.MaxY );
      points.SetPoint( c++, (float)rectViewBounds.MaxX + offset, (float)rectViewBounds.MaxY );
      context.Painter.DrawLines( points );

      // right edge top and bottom
      c = 0;
      points.SetPoint( c++, (float)rectViewBounds.MaxX, (float)rectViewBounds.MinY - offset );
      points.SetPoint( c++, (float)rectViewBounds.MaxX, (float)rectViewBounds.MaxY + offset );
      context.Painter.DrawLines( points );
    }

    /// <summary>
    /// Control areas are registered only for interactive renders that are not in high-speed mode.
    /// </summary>
    private void RegisterTouchables( IMapRenderingContext context )
    {
      // touchable areas
      bool interactive = (context.MapRenderingSettings.Options & (MapRenderingOptions.Interactive | MapRenderingOptions.HighSpeed)) == MapRenderingOptions.Interactive;
      if ( !interactive )
        return;

      float x1 = (float)rectViewBounds.MinX;
      float y1 = (float)rectViewBounds.MinY;

      float deltaWidth = (float)rectViewBounds.DeltaX;
      float deltaHeight = (float)rectViewBounds.DeltaY;

      // x2 and y2 are the bottom right corner
      float x2 = x1 + deltaWidth - 1;
      float y2 = y1 + deltaHeight - 1;

      this.elementViewBounds = new Bounds2( x1, y1, x2, y2 );

      // if printing width or height is less than 10 px - omitting ctrl areas
      if ( deltaWidth < 10 || deltaHeight < 10 )
        return;

      // top left
      if ( x1 >= 0 && y1 >= 0 )
      {
        this.nwHandle.SetPosition( (int)x1, (int)y1 );
        context.TouchableMapAreas.RegisterControlArea( this.nwHandle );
      }

      // top right
      if ( x2 <= context.Viewport.LogicalWidth && y1 >= 0 )
      {
        this.neHandle.SetPosition( (int)x2, (int)y1 );
        context.TouchableMapAreas.RegisterControlArea( this.neHandle );
      }

      // low right
      if ( x2 <= context.Viewport.LogicalWidth && y2 <= context.Viewport.LogicalHeight )
      {
        this.seHandle.SetPosition( (int)x2, (int)y2 );
        context.TouchableMapAreas.RegisterControlArea( this.seHandle );
      }

      // low left
      if ( x1 >= 0 && y2 <= context.Viewport.LogicalHeight )
      {
        this.swHandle.SetPosition( (int)x1, (int)y2 );
        context.TouchableMapAreas.RegisterControlArea( this.swHandle );
      }

      // top
      if ( y1 >= 0 && y1 < context.Viewport.LogicalHeight )
      {
        this.topEdge.SetPosition( (int)x1, (int)x2, (int)y1, 5 );
        context.TouchableMapAreas.RegisterControlArea( this.topEdge );
      }

      // bottom
      if ( y2 >= 0 && y2 < context.Viewport.LogicalHeight )
      {
        this.bottomEdge.SetPosition( (int)x1, (int)x2, (int)y2, 5 );
        context.TouchableMapAreas.RegisterControlArea( this.bottomEdge );
      }

      // left
      if ( x1 >= 0 && x1 < context.Viewport.LogicalWidth )
      {
        this.leftEdge.SetPosition( (int)y1, (int)y2, (int)x1, 5 );
        context.TouchableMapAreas.RegisterControlArea( this.leftEdge );
      }

      // right
      if ( x2 >= 0 && x2 < context.Viewport.LogicalWidth )
      {
        this.rightEdge.SetPosition( (int)y1, (int)y2, (int)x2, 5 );
        context.TouchableMapAreas.RegisterControlArea( this.rightEdge );
      }

      // move box
      context.TouchableMapAreas.RegisterControlArea( this.moveBox );
    }

    /// <summary>
    /// Builds a single menu item whose command id is "clear-print-bounds"; the list is created once
    /// and returned by ListElementMenuItems.
    /// </summary>
    private void PrepareContextMenuItems()
    {
      MenuGroupBuilder groupBuilder = new MenuGroupBuilder();
      groupBuilder.Item( "C&lear Printing Bounds", "clear-print-bounds" ).ToGroup();

      menuItems.AddRange( groupBuilder.MenuGroup.Items.AsQueryable().Cast<MenuItem>() );
    }
    #endregion
  }
}
