using System;
using System.Drawing;
using System.Reflection;
using log4net;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;

namespace Valtenor.DemLibrary.Algorithms.Hillshading
{
    /// <summary>
    /// Base of the generators that paint a DEM into a georeferenced bitmap (hillshading, colouring
    /// by elevation). GenerateBitmap sizes the bitmap from the map area and the sample rate, then
    /// calls the derived class's frame function once per band of RowsPerFrame rows; the frame
    /// function sets the band's pixels through Bitmap, using ResultRaster, Bitmap2DemTransform and
    /// Dem to find the DEM cell under each pixel.
    /// </summary>
    public abstract class ReliefImageGeneratorBase
    {
        private const int DefaultRowsPerFrame = 64;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ISrsRegistry srsRegistry;
        private readonly ISrsTransformationService srsTransformationService;

        protected ReliefImageGeneratorBase(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
        {
            this.srsRegistry = srsRegistry;
            this.srsTransformationService = srsTransformationService;
            RowsPerFrame = DefaultRowsPerFrame;
        }

        /// <summary>
        /// The DEM being painted.
        /// </summary>
        protected DemRasterView Dem { get; private set; }

        /// <summary>
        /// The spatial reference system of the DEM.
        /// </summary>
        protected ISpatialReferenceSystem DemSrs { get; private set; }

        /// <summary>
        /// The bitmap the pixels are set in; it is the bitmap of ResultRaster.
        /// </summary>
        protected Bitmap Bitmap { get; private set; }

        /// <summary>
        /// The georeferenced result: cell (x, y) is pixel (x, y) of Bitmap.
        /// </summary>
        protected IBitmapRaster ResultRaster { get; private set; }

        /// <summary>
        /// Transforms bitmap (map) coordinates into DEM coordinates.
        /// </summary>
        protected ISrsTransformation Bitmap2DemTransform { get; private set; }

        protected int BitmapWidth { get; private set; }

        protected int BitmapHeight { get; private set; }

        protected int RowsPerFrame { get; set; }

        /// <summary>
        /// Paints the DEM over mapArea into a new bitmap in bitmapSrid, north up. The bitmap has as
        /// many pixels as the DEM has cells over the area, times sampleRate on each axis (at least
        /// one pixel). Pixels the frame function leaves alone stay transparent.
        /// </summary>
        protected IBitmapRaster GenerateBitmap(IRaster dem, BoundingBox area, int bitmapSrid, double sampleRate, Action<int> frameFunc)
        {
            Bounds2 bitmapBounds = srsTransformationService.TransformBbox(area, bitmapSrid).Bounds;
            Bounds2 demBounds = srsTransformationService.TransformBbox(area, dem.Srid).Bounds;

            BitmapWidth = Math.Max(1, (int)Math.Round(demBounds.DeltaX / Math.Abs(dem.CellWidth) * sampleRate));
            BitmapHeight = Math.Max(1, (int)Math.Round(demBounds.DeltaY / Math.Abs(dem.CellHeight) * sampleRate));

            double pixelWidth = bitmapBounds.DeltaX / BitmapWidth;
            double pixelHeight = bitmapBounds.DeltaY / BitmapHeight;

            log.DebugFormat("Relief bitmap {0}x{1}, pixel {2}x{3}", BitmapWidth, BitmapHeight, pixelWidth, pixelHeight);

            Dem = new DemRasterView(dem);
            DemSrs = srsRegistry.GetSrsBySrid(dem.Srid);
            Bitmap2DemTransform = srsTransformationService.GetTransformation(bitmapSrid, dem.Srid);
            Bitmap = new Bitmap(BitmapWidth, BitmapHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // The origin is the centre of the top-left pixel; rows run southward.
            ResultRaster = new BitmapRaster(
                new GdiBitmap(Bitmap),
                bitmapSrid,
                new PointD2(bitmapBounds.MinX + pixelWidth / 2, bitmapBounds.MaxY - pixelHeight / 2),
                pixelWidth,
                -pixelHeight);

            int framesCount = (BitmapHeight + RowsPerFrame - 1) / RowsPerFrame;
            for (int frame = 0; frame < framesCount; frame++)
            {
                frameFunc(frame);
            }

            IBitmapRaster result = ResultRaster;
            Dem.Dispose();
            Dem = null;
            Bitmap = null;
            ResultRaster = null;
            return result;
        }
    }
}
