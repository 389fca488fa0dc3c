/*
 * Shared state and geometry for placements that put label boxes on circles around a point.
 * Subclasses move the boxes and publish them through the protected setters here: coverages,
 * enclosing box, score and hidden flag. CalculateCircularPlacement gives a point on the circle,
 * and CalculateBoxPlacement gives the point of the box that must sit on it. Subtracting the second
 * from the first yields the box's origin.
 */
namespace Karta.MapLabeling.AutoLabelPlacement
{
    using System;
    using System.Collections.Generic;
    using Valtenor.Cartography.AutoLabelPlacement;
    using Valtenor.Geometry;

    public abstract class CircularLabelPlacementBase<TLabel>
        : ILabelPlacement
        where TLabel : ILabel
    {
        private IList<Bounds2> coverages = new List<Bounds2>();
        private TLabel label;

        private float placementValue;

        private Bounds2 placementMbr;

        private bool isHidden;

        protected CircularLabelPlacementBase(TLabel label)
        {
            this.label = label;
        }

        protected CircularLabelPlacementBase()
        {
        }

        protected TLabel LabelCast
        {
            get { return this.label; }
        }

        public int PlacementId { get; set; }

        public ILabel Label
        {
            get { return (ILabel)this.label; }
        }

        public bool IsHidden
        {
            get { return this.isHidden; }
            protected set { this.isHidden = value; }
        }

        public IList<Bounds2> Coverages
        {
            get { return coverages; }
        }

        public Bounds2 PlacementMbr
        {
            get { return this.placementMbr; }
            protected set { this.placementMbr = value; }
        }

        public float PlacementValue
        {
            get { return this.placementValue; }
            protected set { this.placementValue = value; }
        }

        public abstract void Hide();

        public abstract void Show();

        public abstract void ChangePlacementRandomly(Random rnd);

        public abstract ILabelPlacement ClonePlacement();

        /// <summary>
        /// Copies only the label, score, hidden flag and id. Coverages and PlacementMbr are not
        /// copied, so the clone keeps its own empty coverage list.
        /// </summary>
        protected void CopyToClone(CircularLabelPlacementBase<TLabel> clone)
        {
            clone.label = this.label;
            clone.placementValue = this.placementValue;
            clone.isHidden = this.IsHidden;
            clone.PlacementId = this.PlacementId;
        }

        /// <summary>
        /// Returns the box point, measured from its X,Y origin, that sits on the circle, chosen so
        /// the box lies away from the centre. Angles 0, 90, 180 and 270 use an edge middle; at 90
        /// and 270 the point is the horizontalPosition fraction along the edge. Other angles use a
        /// corner. Any int angle, -1 included, lands in one of the branches.
        /// </summary>
        protected static IPointF2 CalculateBoxPlacement(IPointF2 boxSize, int positionAngle, float horizontalPosition)
        {
            PointF2 res;
            if (positionAngle == 0)
                res = new PointF2(0, boxSize.Y / 2);

            else if (positionAngle == 90)
                res = new PointF2(boxSize.X * horizontalPosition, boxSize.Y);

            else if (positionAngle == 180)
                res = new PointF2(boxSize.X, boxSize.Y / 2);

            else if (positionAngle == 270)
                res = new PointF2(boxSize.X * horizontalPosition, 0);

            else if (positionAngle < 90)
                res = new PointF2(0, boxSize.Y);

            else if (positionAngle > 90 && positionAngle < 180)
                res = new PointF2(boxSize.X, boxSize.Y);

            else if (positionAngle > 180 && positionAngle < 270)
                res = new PointF2(boxSize.X, 0);

            else if (positionAngle > 270)
                res = new PointF2(0, 0);

            else
                throw new InvalidOperationException("BUG");

            return res;
        }


        /// <summary>
        /// Negating the angle makes 90 degrees a negative Y offset. For example, centre (100,100),
        /// angle 90 and radius 10 give (100,90); a 40x12 box at fraction 0.5 has anchor (20,12), so
        /// it starts at (80,78) with its Y=90 edge centred there.
        /// </summary>
        protected static IPointF2 CalculateCircularPlacement(IPointF2 center, int angle, float radius)
        {
            double rad = -GeometryUtils.Deg2Rad(angle);

            return new PointF2(
                (float)(center.X + Math.Cos(rad) * radius),
                (float)(center.Y + Math.Sin(rad) * radius));
        }
    }
}
