/*
 * Fetches contour sets for an elevation interval and bounding box, and stores contour sets back.
 */
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;

namespace Karta.DataSources.Contours
{
    public interface IContoursDataSource
    {
        #region Functions

        IContoursSet FetchContours(double elevationInterval, BoundingBox bbox);

        void StoreContours(IContoursSet contours);

        #endregion
    }
}
