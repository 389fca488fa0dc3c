/*
 * Represents a face by one anchor edge; reshape makes the three edges around that edge's left face
 * point back to this triangle. Faces are chained through nextFace for Subdivision's face list, and
 * dontAnchor moves the anchor off an edge about to be deleted.
 */
namespace Valtenor.DemLibrary.Algorithms.GarlandHeckbertTinSimplification
{
    public class Triangle : Labelled
    {
        private Edge anchor;
        private Triangle nextFace;

        public Triangle(Edge e, int t)
        {
            Token = t;
            reshape(e);
        }
        public Triangle(Edge e)
        {
            reshape(e);
        }

        public Vec2 Point1()
        {
            return anchor.V1();
        }
        public Vec2 Point2()
        {
            return anchor.V2();
        }
        /// <summary>
        /// The third corner is the origin of the edge before the anchor.
        /// </summary>
        public Vec2 Point3()
        {
            return anchor.Lprev().V1();
        }

        public Edge Anchor
        {
            get
            {
                return this.anchor;
            }
        }

        public Triangle NextFace
        {
            get
            {
                return this.nextFace;
            }
        }

        public Triangle linkTo(Triangle t)
        {
            this.nextFace = t;
            return this;
        }

        public void dontAnchor(Edge e)
        {
            if (this.anchor == e)
            {
                this.anchor = e.Lnext();
            }
        }

        public void reshape(Edge e)
        {
            this.anchor = e;
            e.SetLface(this);
            e.Lnext().SetLface(this);
            e.Lprev().SetLface(this);
        }

        /// <summary>
        /// Empty hook that Subdivision calls after a face is created or changed around a new point;
        /// subclasses override it.
        /// </summary>
        public virtual void update(Subdivision s)
        {
        }
    }
}
