namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    /// <summary>
    /// A directed edge of the quad-edge structure (Guibas and Stolfi). Creating an edge creates
    /// its whole quad: the edge, its reverse (Sym) and the two dual edges (rotations).
    /// </summary>
    public class Edge
    {
        private Edge qnext;
        private Edge qprev;
        private Edge next;
        private Vec2 data;
        private Triangle lface;

        public Edge()
        {
            Edge e0 = this;
            Edge e1 = new Edge(e0);
            Edge e2 = new Edge(e1);
            Edge e3 = new Edge(e2);
            e0.qprev = e3;
            e3.qnext = e0;
            // The primal edges start as isolated loops, the dual edges point at each other.
            e0.next = e0;
            e1.next = e3;
            e2.next = e2;
            e3.next = e1;
        }

        private Edge(Edge prev)
        {
            qprev = prev;
            prev.qnext = this;
        }

        /// <summary>
        /// The next edge counter-clockwise around the origin.
        /// </summary>
        public Edge Onext
        {
            get { return next; }
        }

        /// <summary>
        /// The same edge in the opposite direction.
        /// </summary>
        public Edge Sym
        {
            get { return qnext.qnext; }
        }

        private Edge Rot
        {
            get { return qnext; }
        }

        private Edge InvRot
        {
            get { return qprev; }
        }

        public Edge Oprev()
        {
            return Rot.Onext.Rot;
        }

        public Edge Dnext()
        {
            return Sym.Onext.Sym;
        }

        public Edge Dprev()
        {
            return InvRot.Onext.InvRot;
        }

        public Edge Lnext()
        {
            return InvRot.Onext.Rot;
        }

        public Edge Lprev()
        {
            return Onext.Sym;
        }

        public Edge Rnext()
        {
            return Rot.Onext.InvRot;
        }

        public Edge Rprev()
        {
            return Sym.Onext;
        }

        /// <summary>
        /// The origin point.
        /// </summary>
        public Vec2 V1()
        {
            return data;
        }

        /// <summary>
        /// The destination point.
        /// </summary>
        public Vec2 V2()
        {
            return Sym.data;
        }

        public Triangle Lface()
        {
            return lface;
        }

        public void SetLface(Triangle t)
        {
            lface = t;
        }

        /// <summary>
        /// Shares the given point instances; it does not copy them.
        /// </summary>
        public void EndPoints(Vec2 org, Vec2 dest)
        {
            data = org;
            Sym.data = dest;
        }

        /// <summary>
        /// Releases the quad once it has been spliced out of the mesh: its links and data are
        /// cleared on all four edges.
        /// </summary>
        public void Delete()
        {
            Edge e = this;
            for (int i = 0; i < 4; i++)
            {
                Edge following = e.qnext;
                e.next = null;
                e.data = null;
                e.lface = null;
                e.qnext = null;
                e.qprev = null;
                e = following;
            }
        }

        /// <summary>
        /// The quad-edge splice: joins the origin rings of a and b when they are apart, or splits
        /// them when they are one ring (and likewise for the dual rings).
        /// </summary>
        public static void splice(Edge a, Edge b)
        {
            Edge alpha = a.Onext.Rot;
            Edge beta = b.Onext.Rot;
            Edge t1 = b.Onext;
            Edge t2 = a.Onext;
            Edge t3 = beta.Onext;
            Edge t4 = alpha.Onext;
            a.next = t1;
            b.next = t2;
            alpha.next = t3;
            beta.next = t4;
        }
    }
}
