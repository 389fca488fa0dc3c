/*
 * Builds land and sea polygons from the coastline ways of an in-memory OSM data source and stores
 * them, with the data bounds, in a CoastlinesProcessingResult. Process is the only public method.
 * It consolidates the ways into closed and open polylines and classifies each closed ring by the
 * sign of its shoelace area. It cuts each open polyline into pieces inside the bounds with
 * Liang-Barsky clipping, then reverses the pieces and chains them counter-clockwise along the
 * bounds' perimeter, inserting corners, into closed sea rings. The result and the AllClosed and
 * IslandMode flags are instance state that each Process call resets.
 */
namespace Valtenor.OsmLibrary.CoastlinesProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using log4net;
    using Valtenor.Geometry;
    using Valtenor.OsmLibrary.Utilities;

    /// <summary>
    /// Turns the "natural=coastline" ways of the data into land and sea polygons within the data
    /// bounds. OSM coastlines have the land on their left. Closed coastlines are islands (counter-
    /// clockwise) or enclosed seas (clockwise). Open coastlines are clipped to the bounds and joined
    /// along the bounds' edge into sea polygons; an end that stops inside the bounds is carried
    /// straight to the nearest edge (the coastline is then not "all closed").
    /// </summary>
    public class CoastlineProcessor
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CoastlineProcessor));

        private readonly IInMemoryOsmDataSource osmData;
        /// <summary>
        /// Replaced at the start of every Process call, before anything can throw, so after an
        /// exception it holds whatever was added up to that point.
        /// </summary>
        private CoastlinesProcessingResult coastlinesProcessed;
        private bool allClosed;
        private bool islandMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoastlineProcessor"/> class.
        /// </summary>
        /// <param name="osmData">The OSM data.</param>
        public CoastlineProcessor(IInMemoryOsmDataSource osmData)
        {
            if (osmData == null)
            {
                throw new ArgumentNullException("osmData");
            }

            this.osmData = osmData;
        }

        /// <summary>
        /// Gets the result of the last <see cref="Process"/>, or <c>null</c>.
        /// </summary>
        public CoastlinesProcessingResult CoastlinesProcessed
        {
            get { return this.coastlinesProcessed; }
        }

        /// <summary>
        /// Gets a value indicating whether every coastline is closed or leaves the bounds at both ends.
        /// </summary>
        public bool AllClosed
        {
            get { return this.allClosed; }
        }

        /// <summary>
        /// Gets a value indicating whether the area is sea with islands: no coastline crosses the
        /// bounds and at least one island exists. The bounds are then to be filled with sea.
        /// </summary>
        public bool IslandMode
        {
            get { return this.islandMode; }
        }

        /// <summary>
        /// Processes the coastlines.
        /// </summary>
        /// <exception cref="CoastlineProcessingException">The data has no bounds, or the coastlines
        /// cannot be joined into polygons.</exception>
        public void Process()
        {
            var result = new CoastlinesProcessingResult();
            // Published before any work, so CoastlinesProcessed is never left pointing at the
            // result of an earlier run.
            this.coastlinesProcessed = result;
            this.allClosed = true;
            this.islandMode = false;

            // Ways with fewer than two nodes cannot form a segment and are left out.
            List<OsmWay> coastlineWays = this.osmData.Ways.Where(w => w.IsVisible && w.HasTag("natural", "coastline") && w.NodesCount >= 2).ToList();
            if (coastlineWays.Count == 0)
            {
                // With no coastlines the result stays empty, without even the bounds, and both
                // flags keep their reset values.
                return;
            }

            Bounds2 bounds = this.osmData.CalculateBounds();
            // A zero width or height would make the perimeter arithmetic in JoinAlongBounds
            // degenerate, so flat bounds are rejected like missing ones.
            if (!bounds.IsSet || bounds.DeltaX <= 0 || bounds.DeltaY <= 0)
            {
                throw new CoastlineProcessingException("The OSM data has no bounds to process the coastlines in.", CoastlineProcessingErrorCode.NoBounds);
            }

            result.BoundsToUse.Add(bounds);
            OpenClosedConsolidatedPolylines coastlines = new WaysToPolylinesConsolidator().Consolidate(coastlineWays, (a, b) => true, false);

            bool anyIsland = false;
            foreach (ConnectedOsmWaysCollection ring in coastlines.ClosedPolylines)
            {
                List<PointD2> points = this.ListPoints(ring);
                // Rings with fewer than four points are skipped.
                if (points.Count < 4)
                {
                    continue;
                }

                // The shoelace sum is positive for a counter-clockwise ring with Y pointing up,
                // which the class treats as an island; a clockwise ring becomes an enclosed sea.
                bool isLand = SignedDoubleArea(points) > 0;
                anyIsland |= isLand;
                result.CoastlinesToRender.Add(new CoastlineAsPoints(ToPointList(points), isLand));
            }

            var pieces = new List<List<PointD2>>();
            foreach (ConnectedOsmWaysCollection coastline in coastlines.OpenPolylines)
            {
                List<PointD2> points = this.ListPoints(coastline);
                if (points.Count < 2)
                {
                    continue;
                }

                // Ends lying exactly on the edge count as leaving the bounds, so they do not clear
                // AllClosed.
                if (IsStrictlyInside(points[0], bounds) || IsStrictlyInside(points[points.Count - 1], bounds))
                {
                    this.allClosed = false;
                }

                // After clipping, a piece end can only be strictly inside when the polyline itself
                // ends there, because every cut made by ClipToBounds lies on the edge.
                foreach (List<PointD2> piece in ClipToBounds(points, bounds))
                {
                    if (IsStrictlyInside(piece[0], bounds))
                    {
                        piece.Insert(0, NearestBoundaryPoint(piece[0], bounds));
                    }

                    if (IsStrictlyInside(piece[piece.Count - 1], bounds))
                    {
                        piece.Add(NearestBoundaryPoint(piece[piece.Count - 1], bounds));
                    }

                    // reversed, so that the sea is on the left
                    piece.Reverse();
                    // Every piece now starts and ends on the bounds' edge, which JoinAlongBounds
                    // relies on to place it on the perimeter.
                    pieces.Add(piece);
                }
            }

            if (pieces.Count == 0)
            {
                // Without open pieces nothing marks where sea meets land at the edge; the area
                // counts as sea with islands only when some closed ring was land, so enclosed seas
                // alone leave IslandMode false.
                this.islandMode = anyIsland;
            }
            else
            {
                foreach (List<PointD2> seaPolygon in JoinAlongBounds(pieces, bounds))
                {
                    result.CoastlinesToRender.Add(new CoastlineAsPoints(ToPointList(seaPolygon), false));
                }
            }

            if (log.IsDebugEnabled)
            {
                log.DebugFormat(
                    CultureInfo.InvariantCulture,
                    "Coastlines processed: {0} polygons, all closed={1}, island mode={2}",
                    result.CoastlinesToRender.Count,
                    this.allClosed,
                    this.islandMode);
            }
        }

        /// <summary>
        /// The points follow the node order that the data source lists for the polyline, which
        /// keeps the coastline's direction.
        /// </summary>
        private List<PointD2> ListPoints(ConnectedOsmWaysCollection polyline)
        {
            var points = new List<PointD2>(polyline.NodesCount);
            foreach (OsmNode node in this.osmData.ListNodesForPolyline(polyline))
            {
                points.Add(new PointD2(node.X, node.Y));
            }

            return points;
        }

        private static PointD2List ToPointList(IList<PointD2> points)
        {
            var list = new PointD2List(points.Count);
            foreach (PointD2 point in points)
            {
                list.AddPoint(point.X, point.Y);
            }

            return list;
        }

        /// <summary>
        /// Returns twice the signed area. The index wraps to 0 after the last point, so a ring
        /// whose first point is repeated gets a zero term for that closing pair and the same sum.
        /// </summary>
        private static double SignedDoubleArea(IList<PointD2> points)
        {
            double area = 0;
            for (int i = 0; i < points.Count; i++)
            {
                PointD2 a = points[i];
                PointD2 b = points[(i + 1) % points.Count];
                area += (a.X * b.Y) - (b.X * a.Y);
            }

            return area;
        }

        /// <summary>
        /// Points on the edge are not strictly inside.
        /// </summary>
        private static bool IsStrictlyInside(PointD2 point, Bounds2 bounds)
        {
            return point.X > bounds.MinX && point.X < bounds.MaxX && point.Y > bounds.MinY && point.Y < bounds.MaxY;
        }

        /// <summary>
        /// Ties are resolved left, right, bottom, top. Example: bounds 0..10 by 0..4 and point
        /// (3,1) give distances 3, 7, 1, 3, so the result is (3,0) on the bottom edge.
        /// </summary>
        private static PointD2 NearestBoundaryPoint(PointD2 point, Bounds2 bounds)
        {
            double toLeft = point.X - bounds.MinX;
            double toRight = bounds.MaxX - point.X;
            double toBottom = point.Y - bounds.MinY;
            double toTop = bounds.MaxY - point.Y;
            double min = Math.Min(Math.Min(toLeft, toRight), Math.Min(toBottom, toTop));
            if (min == toLeft)
            {
                return new PointD2(bounds.MinX, point.Y);
            }

            if (min == toRight)
            {
                return new PointD2(bounds.MaxX, point.Y);
            }

            if (min == toBottom)
            {
                return new PointD2(point.X, bounds.MinY);
            }

            return new PointD2(point.X, bounds.MaxY);
        }

        /// <summary>
        /// Cuts the polyline into the pieces that lie within the bounds (Liang-Barsky clipping of each
        /// segment).
        /// </summary>
        private static List<List<PointD2>> ClipToBounds(IList<PointD2> points, Bounds2 bounds)
        {
            var pieces = new List<List<PointD2>>();
            List<PointD2> current = null;
            for (int i = 0; i < points.Count - 1; i++)
            {
                PointD2 p = points[i];
                PointD2 q = points[i + 1];
                double t0, t1;
                if (!ClipSegment(p, q, bounds, out t0, out t1))
                {
                    if (current != null)
                    {
                        pieces.Add(current);
                        current = null;
                    }

                    continue;
                }

                PointD2 start = new PointD2(p.X + (t0 * (q.X - p.X)), p.Y + (t0 * (q.Y - p.Y)));
                PointD2 end = new PointD2(p.X + (t1 * (q.X - p.X)), p.Y + (t1 * (q.Y - p.Y)));
                // A continuing piece already ends at p, because the previous segment had t1 = 1,
                // so only a new piece gets the start point.
                if (current == null)
                {
                    current = new List<PointD2> { start };
                }

                current.Add(end);
                // t1 below 1 means the segment leaves the bounds before q, so the piece ends here
                // and a later re-entry starts a new one.
                if (t1 < 1)
                {
                    pieces.Add(current);
                    current = null;
                }
            }

            if (current != null)
            {
                pieces.Add(current);
            }

            return pieces;
        }

        /// <summary>
        /// Each of the four edges gives a constraint ps[i] * t &lt;= qs[i]. Example: p = (-5,2) and
        /// q = (5,2) with bounds 0..10 by 0..4 give ps = {-10,10,0,0} and qs = {-5,15,2,2}. That
        /// yields t0 = 0.5 and t1 = min(1, 1.5) = 1, so the kept part runs from (0,2) to (5,2).
        /// </summary>
        private static bool ClipSegment(PointD2 p, PointD2 q, Bounds2 bounds, out double t0, out double t1)
        {
            t0 = 0;
            t1 = 1;
            double dx = q.X - p.X;
            double dy = q.Y - p.Y;
            double[] ps = { -dx, dx, -dy, dy };
            double[] qs = { p.X - bounds.MinX, bounds.MaxX - p.X, p.Y - bounds.MinY, bounds.MaxY - p.Y };
            for (int i = 0; i < 4; i++)
            {
                // A segment parallel to an edge is rejected when it lies on the outer side of that
                // edge, and is otherwise unconstrained by it.
                if (ps[i] == 0)
                {
                    if (qs[i] < 0)
                    {
                        return false;
                    }
                }
                else
                {
                    double t = qs[i] / ps[i];
                    // A negative ps means the line enters through this edge, which raises t0; a
                    // positive one means it leaves, which lowers t1.
                    if (ps[i] < 0)
                    {
                        t0 = Math.Max(t0, t);
                    }
                    else
                    {
                        t1 = Math.Min(t1, t);
                    }
                }
            }

            // Equal t0 and t1 are accepted, so a segment that only touches a corner yields a piece
            // whose start and end coincide.
            return t0 <= t1;
        }

        /// <summary>
        /// The position of a boundary point along the bounds' edge, counter-clockwise from the
        /// lower-left corner.
        /// </summary>
        private static double PerimeterPosition(PointD2 point, Bounds2 bounds)
        {
            double w = bounds.DeltaX;
            double h = bounds.DeltaY;
            double toLeft = Math.Abs(point.X - bounds.MinX);
            double toRight = Math.Abs(bounds.MaxX - point.X);
            double toBottom = Math.Abs(point.Y - bounds.MinY);
            double toTop = Math.Abs(bounds.MaxY - point.Y);
            double min = Math.Min(Math.Min(toLeft, toRight), Math.Min(toBottom, toTop));
            // Ties are taken bottom, right, top, left, so corners map consistently to 0, w, w + h
            // and 2w + h. Example: bounds 0..10 by 0..4 and point (10,3) give 10 + 3 = 13.
            if (min == toBottom)
            {
                return point.X - bounds.MinX;
            }

            if (min == toRight)
            {
                return w + (point.Y - bounds.MinY);
            }

            if (min == toTop)
            {
                return w + h + (bounds.MaxX - point.X);
            }

            // On the left edge the position runs up to 2(w + h) at the lower-left corner, equal to
            // the perimeter; Modulo in JoinAlongBounds folds it back to 0.
            return (2 * w) + h + (bounds.MaxY - point.Y);
        }

        /// <summary>
        /// Joins pieces that start and end on the bounds' edge into polygons: from the end of a piece
        /// the edge is followed counter-clockwise (so the area on the left of the pieces stays on the
        /// left) to the start of the next piece.
        /// </summary>
        private static List<List<PointD2>> JoinAlongBounds(IList<List<PointD2>> pieces, Bounds2 bounds)
        {
            double w = bounds.DeltaX;
            double h = bounds.DeltaY;
            double perimeter = 2 * (w + h);
            var corners = new[]
            {
                Tuple.Create(0.0, new PointD2(bounds.MinX, bounds.MinY)),
                Tuple.Create(w, new PointD2(bounds.MaxX, bounds.MinY)),
                Tuple.Create(w + h, new PointD2(bounds.MaxX, bounds.MaxY)),
                Tuple.Create((2 * w) + h, new PointD2(bounds.MinX, bounds.MaxY)),
            };
            // Start and end positions are computed once per piece, on the perimeter measured
            // counter-clockwise from the lower-left corner.
            double[] starts = pieces.Select(p => PerimeterPosition(p[0], bounds)).ToArray();
            double[] ends = pieces.Select(p => PerimeterPosition(p[p.Count - 1], bounds)).ToArray();
            var used = new bool[pieces.Count];
            var polygons = new List<List<PointD2>>();
            for (int first = 0; first < pieces.Count; first++)
            {
                if (used[first])
                {
                    continue;
                }

                var polygon = new List<PointD2>();
                int current = first;
                for (int steps = 0; ; steps++)
                {
                    // Limits a walk to one step per piece plus one, and reports anything longer as
                    // an inconsistent coastline.
                    if (steps > pieces.Count)
                    {
                        throw new CoastlineProcessingException("The coastline pieces do not form closed polygons.", CoastlineProcessingErrorCode.InconsistentCoastline);
                    }

                    used[current] = true;
                    polygon.AddRange(pieces[current]);
                    double end = ends[current];
                    int next = -1;
                    double nextDistance = double.MaxValue;
                    // Takes the piece whose start is the shortest counter-clockwise distance past
                    // the current end. Used pieces are excluded except the first, so the walk can
                    // close its ring; on equal distances the lower index wins.
                    for (int k = 0; k < pieces.Count; k++)
                    {
                        if (used[k] && k != first)
                        {
                            continue;
                        }

                        double distance = Modulo(starts[k] - end, perimeter);
                        if (distance < nextDistance)
                        {
                            nextDistance = distance;
                            next = k;
                        }
                    }

                    // Corners strictly between the current end and the next start are added in
                    // perimeter order. Example: bounds 0..10 by 0..4 with one piece from (10,2) to
                    // (0,2) give end 26, start 12 and perimeter 28, so the distance is 14. Corners
                    // at distances 2 and 12, (0,0) and (10,0), are added, which closes the
                    // southern half.
                    foreach (Tuple<double, PointD2> corner in corners.OrderBy(c => Modulo(c.Item1 - end, perimeter)))
                    {
                        double cornerDistance = Modulo(corner.Item1 - end, perimeter);
                        // A corner exactly at the end (distance 0), or at or beyond the next
                        // start, is not added again.
                        if (cornerDistance > 0 && cornerDistance < nextDistance)
                        {
                            polygon.Add(corner.Item2);
                        }
                    }

                    if (next == first)
                    {
                        break;
                    }

                    current = next;
                }

                // Repeats the first point so the ring is explicitly closed.
                polygon.Add(polygon[0]);
                polygons.Add(polygon);
            }

            return polygons;
        }

        private static double Modulo(double value, double modulus)
        {
            double result = value % modulus;
            // C# % keeps the sign of the dividend, so -14 % 28 gives -14 and this line turns it
            // into 14.
            return result < 0 ? result + modulus : result;
        }
    }
}
