/*
 * Adapts an existing map projection to points given in another spatial reference system. The
 * constructor asks the transformation service once for a transformation from sourceSrid to the
 * base projection's coordinate SRID. Each Project or IsHidden call then converts its input through
 * that transformation and passes the result to the base projection. This object reports the base
 * projection's SRIDs as its own.
 */
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.Rasters;

namespace Valtenor.SpatialReferencing.Transformations
{
    public class TransformationMapProjection : IMapProjection
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private readonly int sourceSrid;
        private readonly IMapProjection baseProjection;
        /// <summary>
        /// Resolved once in the constructor and reused for every call, so later changes in the
        /// service do not affect this instance.
        /// </summary>
        private ISrsTransformation srsTransformation;

        public TransformationMapProjection(ISrsTransformationService srsTransformationService, int sourceSrid, IMapProjection baseProjection)
        {
            this.sourceSrid = sourceSrid;
            this.baseProjection = baseProjection;
            // Needs a non-null base projection, because its CoordinateSrid is the target of the
            // transformation.
            srsTransformation = srsTransformationService.GetTransformation(sourceSrid, baseProjection.CoordinateSrid);
        }

        public int CoordinateSrid
        {
            // Reports the base projection's SRID rather than sourceSrid, even though inputs arrive
            // in sourceSrid.
            get { return baseProjection.CoordinateSrid; }
        }

        public int MapSrid
        {
            get { return baseProjection.MapSrid; }
        }

        public IMapProjection GetProjectionForSrid(int coordinateSrid)
        {
            throw new System.NotSupportedException();
        }

        public PointF2 Project(IPointD2 mapCoords)
        {
            IPointD2 coordinates = srsTransformation.Transform(mapCoords);
            return baseProjection.Project(coordinates);
        }

        public IPointF2List Project(IPointD2List mapPoints)
        {
            IPointD2List coordinates = srsTransformation.Transform(mapPoints);
            return baseProjection.Project(coordinates);
        }

        public IPointF2List Project(IPointD2List mapPoints, double tolerance)
        {
            IPointD2List coordinates = srsTransformation.Transform(mapPoints);
            return baseProjection.Project(coordinates, tolerance);
        }

        public PointD2 Unproject(Point2<int> viewCoords)
        {
            throw new System.NotImplementedException();
        }

        public PointD2 Unproject(IPointF2 viewCoords)
        {
            throw new System.NotImplementedException();
        }

        public bool IsHidden(Bounds2 mapArea)
        {
            // The whole box is converted first, so visibility is tested in the base projection's
            // coordinates rather than in sourceSrid.
            Bounds2 coordinatesArea = srsTransformation.Transform(mapArea);
            return baseProjection.IsHidden(coordinatesArea);
        }

        public bool IsHidden(IPointD2 mapPoint)
        {
            throw new System.NotImplementedException();
        }

        public bool IsHidden(IPointD2 mapPoint, double radius)
        {
            throw new System.NotImplementedException();
        }

        public BitmapGeorefData ConstructBitmapGeoref(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
        {
            throw new System.NotImplementedException();
        }
    }
}
