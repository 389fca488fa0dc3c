/*
 * Builds the KML sidecar for a bitmap. The document's root holds one GroundOverlay whose icon
 * points at the bitmap and whose LatLonBox is the raster box transformed into EPSG:4326 (WGS 84
 * latitude and longitude), the frame KML coordinates use.
 */
using System.IO;

using Valtenor.Geometry.ExternalFormats.Google;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;

namespace Valtenor.Geometry.Rasters
{
    public class KmlGeoreferenceFileType : IBitmapGeoreferenceSidecarFileType
    {
        private readonly ISrsTransformationService srsTransformationService;

        public KmlGeoreferenceFileType(ISrsTransformationService srsTransformationService)
        {
            this.srsTransformationService = srsTransformationService;
        }

        #region IBitmapGeoreferenceSidecarFileType Members

        public IBitmapGeoreferenceSidecarFile CreateSidecarFile(IBitmapRaster bitmap)
        {
            // The sidecar file name comes from this same bitmap path, so the KML ends up in the
            // bitmap's folder.
            var georeferenceFile = new KmlGeoreferenceFile(bitmap.FileName);

            var kmlDocument = new KmlDocument();
            georeferenceFile.KmlDocument = kmlDocument;
            kmlDocument.RootElement = new KmlElement();
            var groundOverlay = new GroundOverlay();
            kmlDocument.RootElement.AddObject(groundOverlay);

            var kmlIcon = new KmlIcon();
            groundOverlay.Icon = kmlIcon;
            // Only the file name, without a directory, is stored, so the href resolves relative to
            // the KML file sitting beside the bitmap.
            kmlIcon.Href = Path.GetFileName(bitmap.FileName);


            // Only the raster's bounding box is transformed, not each pixel corner, so the overlay
            // is placed by that box alone.
            Bounds2 transformedBounds = srsTransformationService.GetTransformation(bitmap.Srid, 4326).Transform(
                bitmap.RasterBbox.Bounds);
            groundOverlay.LatLonBox = new LatLonBox(transformedBounds);
            return georeferenceFile;
        }

        #endregion
    }
}
