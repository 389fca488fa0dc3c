/*
 * Maintains a triangulation on a quad-edge structure, starting from the quadrilateral a, b, c, d
 * split by its a to c diagonal into two faces. insert finds the face holding a point with locate,
 * adds spokes from the point to the surrounding vertices with spoke, then optimize flips edges for
 * which shouldSwap holds and calls update on each face around the point. startingEdge caches the
 * last located edge so the next walk starts nearby, and firstFace heads a linked list of every
 * Triangle made through makeFace. Subclasses can hook shouldSwap, allocFace and Triangle.update.
 */
namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    using Valtenor.Geometry;
    using System;

    public class Subdivision
    {
        private Edge startingEdge;
        private Triangle firstFace;

        public Subdivision(Vec2 a, Vec2 b, Vec2 c, Vec2 d)
        {
            this.initMesh(a, b, c, d);
        }

        public Edge StartingEdge
        {
            get
            {
                return this.startingEdge;
            }
        }

        public Triangle FirstFace
        {
            get
            {
                return this.firstFace;
            }
        }

        /// <summary>
        /// Delegates to Helper.inCircle with e's origin, the destination of e.Oprev, e's
        /// destination and x; optimize flips the edge when this returns true.
        /// </summary>
        public virtual bool shouldSwap(Vec2 x, Edge e)
        {
            Edge oprev = e.Oprev();
            return Helper.inCircle(e.V1(), oprev.V2(), e.V2(), x);
        }

        /// <summary>
        /// An edge is interior when stepping Lnext three times, and likewise Rnext, returns to it,
        /// so triangles lie on both its sides; only interior edges are considered for flipping.
        /// </summary>
        public bool isInterior(Edge e)
        {
            return e.Lnext().Lnext().Lnext() == e && e.Rnext().Rnext().Rnext() == e;
        }

        public Edge spoke(Vec2 x, Edge e)
        {
            Triangle[] tripool = new Triangle[4];
            int poolSize = 0;
            // Vec2 has no == operator, so this compares references: a separate Vec2 with the same
            // coordinates passes the check.
            if (x == e.V1() || x == e.V2())
            {
                throw new InvalidOperationException("WARNING: Tried to reinsert point.");
            }
            Edge boundaryEdge = null;
            Triangle t = e.Lface();
            // The located face is pooled for reuse, and its anchor is moved off e since e may be
            // deleted below.
            t.dontAnchor(e);
            tripool[poolSize++] = t;
            // A point on e removes e: on the boundary it is deleted after the spokes are added,
            // otherwise the face across e joins the pool and e is deleted now, leaving a
            // quadrilateral around x.
            if (onEdge(x, e))
            {

                if (ccwBoundary(e))
                {
                    boundaryEdge = e;
                }
                else
                {
                    Triangle t2 = e.Sym.Lface();
                    tripool[poolSize++] = t2;
                    t2.dontAnchor(e.Sym);
                    e = e.Oprev();
                    deleteEdge(e.Onext);
                }
            }
            // The new vertex is a clone of x, so later changes to the caller's object do not move
            // it.
            Edge spokeEdge = makeEdge(e.V1(), x.clone());

            Edge.splice(spokeEdge, e);
            startingEdge = spokeEdge;
            // Connects each polygon edge's destination to the new vertex, walking around the
            // polygon until it returns to the first spoke.
            do
            {
                spokeEdge = connect(e, spokeEdge.Sym);
                e = spokeEdge.Oprev();
            }
            while (e.Lnext() != startingEdge);
            if (boundaryEdge != null)
            {
                deleteEdge(boundaryEdge);
            }
            // The faces around x are rebuilt next: pooled triangles are reshaped first, and new
            // faces are made only once the pool is empty.
            spokeEdge = boundaryEdge != null ? startingEdge.Rprev() : startingEdge.Sym;
            do
            {
                if (poolSize != 0)
                {
                    tripool[--poolSize].reshape(spokeEdge);
                }
                else
                {
                    makeFace(spokeEdge);
                }
                spokeEdge = spokeEdge.Onext;
            }
            while (spokeEdge != startingEdge.Sym);
            return startingEdge;
        }

        /// <summary>
        /// Rotates around x through the spokes; when the edge opposite x is interior and shouldSwap
        /// holds it is flipped and the same spoke is checked again, so the loop only moves on once
        /// that face is settled, and stops when a full turn comes back to the first spoke.
        /// </summary>
        public void optimize(Vec2 x, Edge s)
        {
            Edge firstSpoke = s;
            Edge spoke = s;
            while (true)
            {
                Edge oppositeEdge = spoke.Lnext();
                if (isInterior(oppositeEdge) && shouldSwap(x, oppositeEdge))
                {
                    swap(oppositeEdge);
                }
                else
                {
                    spoke = spoke.Onext;
                    if (spoke == firstSpoke)
                    {
                        break;
                    }
                }
            }
            // After flipping, each face around x gets update so subclasses can refresh data tied
            // to its new shape.
            Edge faceSpoke = s;
            do
            {
                Edge faceEdge = faceSpoke.Lnext();
                Triangle t = faceEdge.Lface();
                if (t != null)
                {
                    t.update(this);
                }
                faceSpoke = faceSpoke.Onext;
            }
            while (faceSpoke != firstSpoke);
        }

        public Edge locate(Vec2 x)
        {
            return this.locate(x, this.startingEdge);
        }

        /// <summary>
        /// Walks across the mesh towards x, stepping to onext or dprev by the sign of
        /// Helper.triArea for x against each candidate, and stops when both are positive or the
        /// zero-area cases are met. The found edge is cached in startingEdge.
        /// </summary>
        public Edge locate(Vec2 x, Edge start)
        {
            Edge edge = start;
            // A positive area flips to the symmetric edge, so the walk starts with a non-positive
            // area.
            float area = Helper.triArea(x, edge.V2(), edge.V1());
            if (area > 0)
            {
                area = -area;
                edge = edge.Sym;
            }
            while (true)
            {
                Edge onext = edge.Onext;
                Edge dprev = edge.Dprev();
                float onextArea = Helper.triArea(x, onext.V2(), onext.V1());
                float dprevArea = Helper.triArea(x, dprev.V2(), dprev.V1());
                if (dprevArea > 0)
                {
                    if (onextArea > 0 || MathExt.IsZero(onextArea) && MathExt.IsZero(area))
                    {
                        this.startingEdge = edge;
                        return edge;
                    }
                    area = onextArea;
                    edge = onext;
                }
                else if (onextArea > 0)
                {
                    if (MathExt.IsZero(dprevArea) && MathExt.IsZero(area))
                    {
                        this.startingEdge = edge;
                        return edge;
                    }
                    area = dprevArea;
                    edge = dprev;
                }
                else if (MathExt.IsZero(area) && !Helper.leftOf(onext.V2(), edge))
                {
                    edge = edge.Sym;
                }
                else if ((Helper.random() & 1) != 0)
                {
                    // Reached when neither area is positive: a random bit picks between stepping
                    // to onext here and to dprev below.
                    area = onextArea;
                    edge = onext;
                }
                else
                {
                    area = dprevArea;
                    edge = dprev;
                }
            }
        }

        /// <summary>
        /// With a triangle hint the walk starts at its anchor, otherwise at the cached starting
        /// edge. The edge from spoke leads from a surrounding vertex to the new point, and optimize
        /// receives its symmetric edge, which starts at the point.
        /// </summary>
        public Edge insert(Vec2 x, Triangle tri)
        {
            Edge e = tri != null ? this.locate(x, tri.Anchor) : this.locate(x);
            Edge startingEdge = this.spoke(x, e);
            if (startingEdge != null)
            {
                this.optimize(x, startingEdge.Sym);
            }
            return startingEdge;
        }

        /// <summary>
        /// Clones the four corners, links ab, bc, cd and da into a ring, adds the a to c diagonal,
        /// then clears firstFace so the face list holds only the two faces made at the end.
        /// </summary>
        protected void initMesh(Vec2 A, Vec2 B, Vec2 C, Vec2 D)
        {
            Vec2 a = A.clone();
            Vec2 b = B.clone();
            Vec2 c = C.clone();
            Vec2 d = D.clone();
            Edge ab = this.makeEdge();
            ab.EndPoints(a, b);
            Edge bc = this.makeEdge();
            Edge.splice(ab.Sym, bc);
            bc.EndPoints(b, c);
            Edge cd = this.makeEdge();
            Edge.splice(bc.Sym, cd);
            cd.EndPoints(c, d);
            Edge da = this.makeEdge();
            Edge.splice(cd.Sym, da);
            da.EndPoints(d, a);
            Edge.splice(da.Sym, ab);
            Edge diagonal = this.makeEdge();
            Edge.splice(da.Sym, diagonal);
            Edge.splice(bc.Sym, diagonal.Sym);
            diagonal.EndPoints(a, c);
            this.startingEdge = ab;
            this.firstFace = null;
            this.makeFace(ab.Sym).update(this);
            this.makeFace(cd.Sym).update(this);
        }

        /// <summary>
        /// Leaves the mesh empty; a subclass using it must call initMesh before any other method.
        /// </summary>
        protected Subdivision()
        {
        }

        protected Edge makeEdge()
        {
            return new Edge();
        }

        protected Edge makeEdge(Vec2 org, Vec2 dest)
        {
            Edge ax = new Edge();
            ax.EndPoints(org, dest);
            return ax;
        }

        protected virtual Triangle allocFace(Edge e)
        {
            return new Triangle(e);
        }

        /// <summary>
        /// Prepends the new face to the list headed by firstFace.
        /// </summary>
        protected Triangle makeFace(Edge e)
        {
            Triangle triangle = this.allocFace(e);
            this.firstFace = triangle.linkTo(this.firstFace);
            return triangle;
        }

        /// <summary>
        /// Detaches both ends of e from their origin rings before deleting it.
        /// </summary>
        protected void deleteEdge(Edge e)
        {
            Edge.splice(e, e.Oprev());
            Edge.splice(e.Sym, e.Sym.Oprev());
            e.Delete();
        }

        /// <summary>
        /// Adds an edge from a's destination to b's origin, spliced so it follows a and precedes b
        /// around their shared face.
        /// </summary>
        protected Edge connect(Edge a, Edge b)
        {
            Edge ax = this.makeEdge();
            Edge.splice(ax, a.Lnext());
            Edge.splice(ax.Sym, b);
            ax.EndPoints(a.V2(), b.V1());
            return ax;
        }

        /// <summary>
        /// Turns e inside the quadrilateral formed by its two triangles so it joins the two
        /// vertices not on it, then reshapes both triangles onto the new edge.
        /// </summary>
        protected void swap(Edge e)
        {
            Triangle t1 = e.Lface();
            Triangle t2 = e.Sym.Lface();
            Edge oprev1 = e.Oprev();
            Edge oprev2 = e.Sym.Oprev();
            Edge.splice(e, oprev1);
            Edge.splice(e.Sym, oprev2);
            Edge.splice(e, oprev1.Lnext());
            Edge.splice(e.Sym, oprev2.Lnext());
            e.EndPoints(oprev1.V2(), oprev2.V2());
            t1.reshape(e);
            t2.reshape(e.Sym);
        }

        protected bool ccwBoundary(Edge e)
        {
            return !Helper.rightOf(e.Oprev().V2(), e);
        }

        /// <summary>
        /// x counts as on e when within EPS of an endpoint; when farther from either endpoint than
        /// the edge is long it is off; otherwise the absolute value of the line equation is
        /// compared with EPS.
        /// </summary>
        protected bool onEdge(Vec2 x, Edge e)
        {
            float length1 = (x - e.V1()).length;
            float length2 = (x - e.V2()).length;
            if (length1 < Constants.EPS || length2 < Constants.EPS)
            {
                return true;
            }
            float edgeLength = (e.V1() - e.V2()).length;
            if (length1 > edgeLength || length2 > edgeLength)
            {
                return false;
            }
            Line line = new Line(e.V1(), e.V2());
            return Math.Abs(line.eval(x)) < Constants.EPS;
        }
    }
}
