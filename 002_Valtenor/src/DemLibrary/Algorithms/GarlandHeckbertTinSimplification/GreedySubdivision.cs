namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using log4net;
    using Valtenor.Rasters;

    /// <summary>
    /// The triangulation of a DEM used by the Garland-Heckbert greedy insertion. It starts with the
    /// four corner cells of the grid; every triangle knows the grid cell inside it that its plane
    /// fits worst (its candidate), and a heap keeps the triangles ordered by that error, so the
    /// next point to insert is always the one with the largest error in the whole mesh.
    /// </summary>
    public class GreedySubdivision : Subdivision
    {
        internal const int NotInHeap = -47;
        /// <summary>
        /// Triangles whose worst error is below this are considered exact and leave the heap.
        /// </summary>
        private const float MinimumImportance = 1e-4f;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IRaster dem;
        private readonly IImportMask mask;
        private readonly int width;
        private readonly int height;
        private readonly bool[] isUsed;
        private readonly TriangleHeap heap = new TriangleHeap();
        private int count;

        public GreedySubdivision(IRaster dem, IImportMask mask)
        {
            this.dem = dem;
            this.mask = mask;
            width = dem.RasterWidth;
            height = dem.RasterHeight;
            isUsed = new bool[width * height];

            initMesh(new Vec2(0, 0), new Vec2(0, height - 1), new Vec2(width - 1, height - 1), new Vec2(width - 1, 0));

            isUsed[Index(0, 0)] = true;
            isUsed[Index(0, height - 1)] = true;
            isUsed[Index(width - 1, height - 1)] = true;
            isUsed[Index(width - 1, 0)] = true;
            count = 4;
        }

        /// <summary>
        /// The number of grid points in the mesh.
        /// </summary>
        public int PointsCount
        {
            get { return count; }
        }

        /// <summary>
        /// The largest error left in the mesh; 0 when every triangle fits its cells.
        /// </summary>
        public float maxError()
        {
            return heap.Count == 0 ? 0 : heap.TopImportance;
        }

        /// <summary>
        /// Inserts the candidate point of the triangle with the largest error. Returns false when
        /// there is nothing left to insert.
        /// </summary>
        public bool greedyInsert()
        {
            if (heap.Count == 0)
            {
                return false;
            }

            TrackedTriangle t = heap.Extract();
            int sx, sy;
            t.getCandidate(out sx, out sy);
            select(sx, sy, t);
            return true;
        }

        /// <summary>
        /// Finds the cell inside the triangle where the triangle's plane is farthest from the DEM,
        /// stores it as the triangle's candidate, and files the triangle in the heap by that error.
        /// </summary>
        public void scanTriangle(TrackedTriangle t)
        {
            Plane plane = ComputePlane(t);

            Vec2[] v = { t.Point1(), t.Point2(), t.Point3() };
            Array.Sort(v, (p, q) => p.Y.CompareTo(q.Y));

            var candidate = new Candidate();

            float dx2 = (v[2].X - v[0].X) / (v[2].Y - v[0].Y);
            float x1 = v[0].X;
            float x2 = v[0].X;

            if (v[1].Y != v[0].Y)
            {
                float dx1 = (v[1].X - v[0].X) / (v[1].Y - v[0].Y);
                int endY = (int)v[1].Y;
                for (int y = (int)v[0].Y; y < endY; y++)
                {
                    ScanTriangleLine(plane, y, x1, x2, candidate);
                    x1 += dx1;
                    x2 += dx2;
                }
            }

            if (v[2].Y != v[1].Y)
            {
                float dx1 = (v[2].X - v[1].X) / (v[2].Y - v[1].Y);
                x1 = v[1].X;
                int endY = (int)v[2].Y;
                for (int y = (int)v[1].Y; y <= endY; y++)
                {
                    ScanTriangleLine(plane, y, x1, x2, candidate);
                    x1 += dx1;
                    x2 += dx2;
                }
            }

            t.setCandidate(candidate.X, candidate.Y, candidate.Importance);

            if (candidate.Importance < MinimumImportance)
            {
                if (t.Token != NotInHeap)
                {
                    heap.Remove(t);
                }
            }
            else if (t.Token != NotInHeap)
            {
                heap.Update(t, candidate.Importance);
            }
            else
            {
                heap.Insert(t, candidate.Importance);
            }
        }

        protected override Triangle allocFace(Edge e)
        {
            return new TrackedTriangle(e);
        }

        private Edge select(int sx, int sy, Triangle t)
        {
            if (isUsed[Index(sx, sy)])
            {
                log.WarnFormat("Tried to reinsert point ({0}, {1})", sx, sy);
                return null;
            }

            isUsed[Index(sx, sy)] = true;
            count++;
            return insert(new Vec2(sx, sy), t);
        }

        private void ScanTriangleLine(Plane plane, int y, float x1, float x2, Candidate candidate)
        {
            int startX = Math.Max(0, (int)Math.Ceiling(Math.Min(x1, x2)));
            int endX = Math.Min(width - 1, (int)Math.Floor(Math.Max(x1, x2)));
            if (startX > endX)
            {
                return;
            }

            float z0 = plane.Eval(startX, y);
            for (int x = startX; x <= endX; x++)
            {
                if (!isUsed[Index(x, y)])
                {
                    float diff = Math.Abs(Eval(x, y) - z0);
                    candidate.Consider(x, y, mask.ApplyMask(x, y, diff));
                }

                z0 += plane.A;
            }
        }

        private Plane ComputePlane(Triangle t)
        {
            Vec2 p1 = t.Point1();
            Vec2 p2 = t.Point2();
            Vec2 p3 = t.Point3();
            return new Plane(
                new Vec3(p1, Eval((int)p1.X, (int)p1.Y)),
                new Vec3(p2, Eval((int)p2.X, (int)p2.Y)),
                new Vec3(p3, Eval((int)p3.X, (int)p3.Y)));
        }

        /// <summary>
        /// The elevation of a cell; a cell without data counts as 0.
        /// </summary>
        private float Eval(int x, int y)
        {
            double? value = dem.GetCellValueDouble(x, y);
            return value.HasValue ? (float)value.Value : 0;
        }

        private int Index(int x, int y)
        {
            return y * width + x;
        }

        /// <summary>
        /// The plane z = A*x + B*y + C through three points.
        /// </summary>
        private sealed class Plane
        {
            public Plane(Vec3 p, Vec3 q, Vec3 r)
            {
                float ux = q.X - p.X, uy = q.Y - p.Y, uz = q.Z - p.Z;
                float vx = r.X - p.X, vy = r.Y - p.Y, vz = r.Z - p.Z;
                float den = ux * vy - uy * vx;
                A = (uz * vy - uy * vz) / den;
                B = (ux * vz - uz * vx) / den;
                C = p.Z - A * p.X - B * p.Y;
            }

            public float A { get; private set; }
            public float B { get; private set; }
            public float C { get; private set; }

            public float Eval(float x, float y)
            {
                return A * x + B * y + C;
            }
        }

        /// <summary>
        /// The best point found so far while scanning a triangle.
        /// </summary>
        private sealed class Candidate
        {
            public Candidate()
            {
                Importance = float.NegativeInfinity;
            }

            public int X { get; private set; }
            public int Y { get; private set; }
            public float Importance { get; private set; }

            public void Consider(int x, int y, float importance)
            {
                if (importance > Importance)
                {
                    X = x;
                    Y = y;
                    Importance = importance;
                }
            }
        }

        /// <summary>
        /// A binary max-heap of triangles by importance. A triangle's Token holds its position in
        /// the heap, or NotInHeap.
        /// </summary>
        private sealed class TriangleHeap
        {
            private readonly List<TrackedTriangle> items = new List<TrackedTriangle>();
            private readonly List<float> importances = new List<float>();

            public int Count
            {
                get { return items.Count; }
            }

            public float TopImportance
            {
                get { return importances[0]; }
            }

            public void Insert(TrackedTriangle t, float importance)
            {
                items.Add(t);
                importances.Add(importance);
                t.Token = items.Count - 1;
                Up(items.Count - 1);
            }

            public void Update(TrackedTriangle t, float importance)
            {
                int i = t.Token;
                float old = importances[i];
                importances[i] = importance;
                if (importance > old)
                {
                    Up(i);
                }
                else
                {
                    Down(i);
                }
            }

            public TrackedTriangle Extract()
            {
                TrackedTriangle top = items[0];
                Remove(top);
                return top;
            }

            public void Remove(TrackedTriangle t)
            {
                int i = t.Token;
                int last = items.Count - 1;
                if (i != last)
                {
                    Swap(i, last);
                }

                items.RemoveAt(last);
                importances.RemoveAt(last);
                t.Token = NotInHeap;

                if (i < items.Count)
                {
                    Up(i);
                    Down(i);
                }
            }

            private void Up(int i)
            {
                while (i > 0)
                {
                    int parent = (i - 1) / 2;
                    if (importances[parent] >= importances[i])
                    {
                        break;
                    }

                    Swap(i, parent);
                    i = parent;
                }
            }

            private void Down(int i)
            {
                while (true)
                {
                    int largest = i;
                    int left = 2 * i + 1;
                    int right = left + 1;
                    if (left < items.Count && importances[left] > importances[largest])
                    {
                        largest = left;
                    }

                    if (right < items.Count && importances[right] > importances[largest])
                    {
                        largest = right;
                    }

                    if (largest == i)
                    {
                        return;
                    }

                    Swap(i, largest);
                    i = largest;
                }
            }

            private void Swap(int i, int j)
            {
                TrackedTriangle ti = items[i];
                items[i] = items[j];
                items[j] = ti;
                float fi = importances[i];
                importances[i] = importances[j];
                importances[j] = fi;
                items[i].Token = i;
                items[j].Token = j;
            }
        }
    }
}
