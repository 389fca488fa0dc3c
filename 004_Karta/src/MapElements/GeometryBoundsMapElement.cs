/*
 * Draws an outline for a script parameter's geometry bounds on interactive map renders and turns
 * mouse moves and edge drags back into commands on that parameter. Paint projects the bounds into
 * view space and draws an optional hatched band plus a thin line. It then registers resize edges,
 * corner handles and a move box with the rendering context. Those control areas call back into
 * MoveElement and ResizeElement. These unproject view coordinates with the projection captured by
 * the last Paint and send a move or set-rectangle command through the script executor, so Paint
 * has to run before any move or resize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Cartography;
using Valtenor.Cartography.AutoLabelPlacement;
using Valtenor.Common.Commands;
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Deska;
using Deska.Scripting;
using Deska.Texo.Menus;
using Karta.Commands;
using Karta.MapControlling;
using Karta.Painting;
using Karta.Scripting.Parameters;

namespace Karta.MapElements
{
    public class GeometryBoundsMapElement : IPaintableMapElement, IResizableTouchableMapElement
    {
        private readonly int           layerId;
        private readonly GeometryBoundsScriptingParameter geoBoundsScriptingParameter;
        private readonly IScriptExecutor  scriptExecutor;

        /// <summary>
        /// Pen width of the hatch band in view units. RegisterTouchables also uses it as a minimum
        /// size: a box narrower or shorter than 10 gets no control areas at all.
        /// </summary>
        private const float HatchWidth = 10;

        private List<MenuItem> menuItems = new List<MenuItem>();

        private Valtenor.Cartography.PaintStyling hatchStyle;
        private Valtenor.Cartography.PaintStyling lineStyle;

        private VerticalResizeControlArea topEdge;
        private VerticalResizeControlArea bottomEdge;
        private HorizontalResizeControlArea leftEdge;
        private HorizontalResizeControlArea rightEdge;

        private TopLeftResizeHandleControlArea     nwHandle;
        private BottomLeftResizeHandleControlArea  swHandle;
        private TopRightResizeHandleControlArea    neHandle;
        private BottomRightResizeHandleControlArea seHandle;

        private MovableRectangularControlArea moveBox;

        /// <summary>
        /// View-space box of the bounds, recomputed on every Paint. Highlight draws it, and
        /// RegisterTouchables replaces it with an inclusive version whose max is min + size - 1.
        /// </summary>
        private Bounds2 elementViewBounds;

        /// <summary>
        /// Projection from the most recent Paint. MoveElement and ResizeElement unproject with it,
        /// so it is null until the element has been painted once.
        /// </summary>
        private IMapProjectionSystem currentProjection;

        public GeometryBoundsMapElement(
            int                layerId, 
            GeometryBoundsScriptingParameter geoBoundsScriptingParameter,
            IScriptExecutor    scriptExecutor)
        {
            this.layerId = layerId;
            this.geoBoundsScriptingParameter = geoBoundsScriptingParameter;

            this.scriptExecutor = scriptExecutor;

            this.hatchStyle = new PaintStyling();
            this.hatchStyle.Set<int>("pen-color", 0xFF0000);
            this.hatchStyle.Set<bool>("painting-smoothing-antialiased", true);
            this.hatchStyle.Set<float>("line-hatch-opacity", 0);
            this.hatchStyle.Set<int>("line-hatch-color", 0x00FF00);
            this.hatchStyle.Set<HatchStyle>("line-hatch", HatchStyle.Nwse);
            this.hatchStyle.Set<float>("pen-width", HatchWidth);

            this.lineStyle = new PaintStyling();
            this.lineStyle.Set<int>("pen-color", 0xFF0000);
            this.lineStyle.Set<float>("pen-opacity", 1f);
            this.lineStyle.Set<float>("pen-width", 2f);

            // The control areas are created once here and only repositioned on each paint, so the
            // same instances are reused across renders.
            SetupControlAreas();
            PrepareContextMenuItems();
        }

        #region IPaintableMapElement Members

        public Bounds2 ElementViewBounds
        {
            get
            {
                return elementViewBounds;
            }
        }

        public object EditableObject
        {
            get
            {
                return geoBoundsScriptingParameter;
            }
        }

        public IGeometryBounds ElementGeoBounds
        {
            get
            {
                // The bounds are fetched fresh on each read, so changes made by the move and
                // resize commands show up without re-creating the element.
                return geoBoundsScriptingParameter.FetchGeometryBounds();
            }
        }

        public int OwnerLayerId
        {
            get
            {
                return layerId;
            }
        }

        public void Paint(IMapRenderingContext context)
        {
            // While the parameter is unset nothing is drawn or registered, and the view bounds
            // keep whatever value they last had.
            if (geoBoundsScriptingParameter == null || !geoBoundsScriptingParameter.IsExplicitlySet)
            {
                return;
            }

            // Only interactive renders show the outline; every other render mode draws nothing.
            if ((context.MapRenderingSettings.Options & MapRenderingOptions.Interactive) == 0)
            {
                return;
            }

            // Captured before drawing so that later move and resize callbacks convert view
            // coordinates with the same projection this frame used.
            currentProjection = context.MapProjection;

            CalculateElementViewBounds(context);

            PaintingPath path;
            // In high-speed mode the hatched band is skipped and only the thin line is drawn.
            if ((context.MapRenderingSettings.Options & MapRenderingOptions.HighSpeed) == 0)
            {
                path = ConstructPaintingPath(context, true);
                context.Painter.BeginGroup("geometry bounds - hatch", hatchStyle);
                context.Painter.PaintMultipolygon(PaintOperation.Outline, path);
            }

            path = ConstructPaintingPath(context, false);
            context.Painter.BeginGroup("geometry bounds - line", lineStyle);
            context.Painter.PaintMultipolygon(PaintOperation.Outline, path);

            // Must come after CalculateElementViewBounds, because handles are positioned from the
            // freshly computed view bounds.
            RegisterTouchables(context);
        }

        public void CollectLabels(
            LabelPlacementProblem labels,
            IMapRenderingContext context)
        {
        }

        public void PaintLabels(
            LabelPlacementSolution labels,
            IMapRenderingContext   context)
        {
        }

        public bool PreserveAspectRatio
        {
            get
            {
                return false;
            }
        }

        public bool IsAuxilliaryElement
        {
            get
            {
                return false;
            }
        }

        public IPaintableMapElement CloneElementForRendering()
        {
            throw new NotSupportedException();
        }

        public IPointD2List ListElementEdges(IMapProjectionSystem mapProjection)
        {
            throw new NotSupportedException();
        }

        public IList<MenuItem> ListElementMenuItems()
        {
            return menuItems;
        }

        public void Highlight(IDisplayHighlighter displayHighlighter)
        {
            // The casts truncate fractional view coordinates to whole pixels.
            displayHighlighter.DrawHighlightRectangle(
                (int)elementViewBounds.MinX,
                (int)elementViewBounds.MinY,
                (int)elementViewBounds.DeltaX,
                (int)elementViewBounds.DeltaY);
        }

        public void Unhighlight(IDisplayHighlighter displayHighlighter)
        {
            displayHighlighter.ClearPreviousHighlightRectangle();
        }

        public void MoveElement(IPointF2 anchorPoint, IPointF2 delta)
        {
            // Both the anchor and the anchor plus delta are unprojected and then subtracted. The
            // move is therefore expressed in map units, as the map distance between those two view
            // points, not in pixels.
            PointD2 src = currentProjection.Unproject(anchorPoint);
            PointD2 dst = currentProjection.Unproject(anchorPoint.Add(delta));

            var command = new MoveGeometryBoundsCommand(geoBoundsScriptingParameter, (dst - src));
            scriptExecutor.ExecuteCommand(command);
        }

        public void ResizeElement(float? minX, float? minY, float? maxX, float? maxY)
        {
            // Assumes rectangular bounds; any other kind of geometry bounds fails this cast with
            // InvalidCastException.
            var rect = (RectangularGeometryBounds)geoBoundsScriptingParameter.FetchGeometryBounds();

            var nMinX = rect.Bounds.MinX;
            var nMinY = rect.Bounds.MinY;
            var nMaxX = rect.Bounds.MaxX;
            var nMaxY = rect.Bounds.MaxY;

            // Each null argument keeps that side's existing map coordinate, so dragging a single
            // edge changes only one side.
            if (minX != null)
            {
                nMinX = currentProjection.Unproject(new PointF2(minX.Value, 0)).X;
            }

            // The vertical axis is swapped: the view's minY (top edge) sets the map's max Y, and
            // further down the view's maxY sets the map's min Y.
            if (minY != null)
            {
                nMaxY = currentProjection.Unproject(new PointF2(0, minY.Value)).Y;
            }

            if (maxX != null)
            {
                nMaxX = currentProjection.Unproject(new PointF2(maxX.Value, 0)).X;
            }

            if (maxY != null)
            {
                nMinY = currentProjection.Unproject(new PointF2(0, maxY.Value)).Y;
            }

            // The original SRID is kept; only the rectangle changes.
            var resizedRect = new RectangularGeometryBounds(rect.Srid, new Bounds2(nMinX, nMinY, nMaxX, nMaxY));

            var command = new SetRectGeometryBoundsCommand(geoBoundsScriptingParameter, resizedRect);
            scriptExecutor.ExecuteCommand(command);
        }

        #endregion

        private void CalculateElementViewBounds(IMapRenderingContext context)
        {
            // Only the minimum bounding rectangle is projected, so non-rectangular bounds still
            // get a rectangular view box.
            Bounds2 geoBoundsMbr = geoBoundsScriptingParameter.FetchGeometryBounds().BoundingRectangle.Bounds;
            IPointF2 min = context.MapProjection.Project(geoBoundsMbr.MinPoint);
            IPointF2 max = context.MapProjection.Project(geoBoundsMbr.MaxPoint);

            elementViewBounds = new Bounds2(min,max);
        }

        private PaintingPath ConstructPaintingPath(IMapRenderingContext context, bool outer)
        {
            var path = new PaintingPath();
            var geoBounds = geoBoundsScriptingParameter.FetchGeometryBounds();
            var exp = geoBounds.ConstructBoundingPolygon();

            // The shifted outline is built only for rectangular bounds in the hatch pass. Any
            // other shape, and the line pass, project every polygon unchanged.
            if (geoBounds is RectangularGeometryBounds && outer)
            {
                // The projected vertices are flattened as x0,y0,x1,y1 and so on. Only the first
                // four vertices are adjusted, so the code relies on the rectangle polygon listing
                // its corners first.
                var coords = context.MapProjection.Project(exp.Polygons[0].Vertices).ToCoordsArray();
                var cut = 5f;

                // Each of the first four vertices moves 5 view units along both axes, with the
                // sign set per index: vertex 0 becomes (x-5, y+5), vertex 1 becomes (x+5, y+5),
                // vertex 2 becomes (x+5, y-5) and vertex 3 becomes (x-5, y-5).
                coords[0] -= cut;
                coords[1] += cut;
                coords[2] += cut;
                coords[3] += cut;
                coords[4] += cut;
                coords[5] -= cut;
                coords[6] -= cut;
                coords[7] -= cut;

                path.AddOuterPolygon(new PointF2Array(coords));
            }
            else
            {
                foreach (var polygon in exp.Polygons)
                {
                    path.AddOuterPolygon(context.MapProjection.Project(polygon.Vertices));
                }
            }

            return path;
        }

        private void SetupControlAreas()
        {
            this.topEdge = new TopResizeControlArea(this);
            this.bottomEdge = new BottomResizeControlArea(this);
            this.leftEdge = new LeftResizeControlArea(this);
            this.rightEdge = new RightResizeControlArea(this);

            this.nwHandle = new TopLeftResizeHandleControlArea(this);
            this.neHandle = new TopRightResizeHandleControlArea(this);
            this.swHandle = new BottomLeftResizeHandleControlArea(this);
            this.seHandle = new BottomRightResizeHandleControlArea(this);

            this.moveBox = new MovableRectangularControlArea(this, 20);
        }

        private void RegisterTouchables(IMapRenderingContext context)
        {
            // Masking both flags and comparing with Interactive alone passes only the case where
            // Interactive is set and HighSpeed is clear.
            if ((context.MapRenderingSettings.Options & (MapRenderingOptions.Interactive | MapRenderingOptions.HighSpeed))
                !=
                MapRenderingOptions.Interactive)
            {
                return;
            }

            var minX = (float)elementViewBounds.MinX;
            var minY = (float)elementViewBounds.MinY;
            var w = (float)elementViewBounds.DeltaX;
            var h = (float)elementViewBounds.DeltaY;

            // Turns the size into an inclusive last pixel. For example, min (100,40) with size
            // 50x20 gives max (149,59).
            var maxX = minX + w - 1;
            var maxY = minY + h - 1;

            // Overwriting the view bounds does not shrink them further on each frame, because
            // Paint recomputes them first.
            elementViewBounds = new Bounds2(minX, minY, maxX, maxY);

            // Boxes smaller than the hatch width in either direction register nothing, not even
            // the move box.
            if (w < HatchWidth || h < HatchWidth)
            {
                return;
            }

            // Each corner handle is registered only when its corner lies inside the viewport's
            // logical area, so a partly off-screen box keeps just its visible handles.
            if (minX >= 0 && minY >= 0)
            {
                nwHandle.SetPosition((int)minX, (int)minY);
                context.TouchableMapAreas.RegisterControlArea(nwHandle);
            }

            if (maxX <= context.Viewport.LogicalWidth && minY >= 0)
            {
                neHandle.SetPosition((int)maxX, (int)minY);
                context.TouchableMapAreas.RegisterControlArea(neHandle);
            }

            if (maxX <= context.Viewport.LogicalWidth && maxY <= context.Viewport.LogicalHeight)
            {
                seHandle.SetPosition((int)maxX, (int)maxY);
                context.TouchableMapAreas.RegisterControlArea(seHandle);
            }

            if (minX >= 0 && maxY <= context.Viewport.LogicalHeight)
            {
                swHandle.SetPosition((int)minX, (int)maxY);
                context.TouchableMapAreas.RegisterControlArea(swHandle);
            }

            // An edge strip is registered when its fixed coordinate lies in [0, size) of the
            // viewport. The strip spans the full side of the box and is given 5 as its last
            // argument.
            if (minY >= 0 && minY < context.Viewport.LogicalHeight)
            {
                topEdge.SetPosition((int)minX, (int)maxX, (int)minY, 5);
                context.TouchableMapAreas.RegisterControlArea(topEdge);
            }

            if (maxY >= 0 && maxY < context.Viewport.LogicalHeight)
            {
                bottomEdge.SetPosition((int)minX, (int)maxX, (int)maxY, 5);
                context.TouchableMapAreas.RegisterControlArea(bottomEdge);
            }

            if (minX >= 0 && minX < context.Viewport.LogicalWidth)
            {
                leftEdge.SetPosition((int)minY, (int)maxY, (int)minX, 5);
                context.TouchableMapAreas.RegisterControlArea(leftEdge);
            }

            if (maxX >= 0 && maxX < context.Viewport.LogicalWidth)
            {
                rightEdge.SetPosition((int)minY, (int)maxY, (int)maxX, 5);
                context.TouchableMapAreas.RegisterControlArea(rightEdge);
            }

            // Once the size check passes, the move box is registered wherever the box sits on
            // screen.
            context.TouchableMapAreas.RegisterControlArea(moveBox);
        }

        private void PrepareContextMenuItems()
        {
            var itm = new MenuGroupBuilder(null);

            itm.Item("&Reset Geometry Bounds", "reset-geo-bounds")
               .ToGroup();

            // Copies the built group's items into menuItems. This runs only from the constructor,
            // so the list is filled once.
            menuItems.AddRange(itm.MenuGroup.Items.AsQueryable().Cast<MenuItem>());
        }
    }
}
