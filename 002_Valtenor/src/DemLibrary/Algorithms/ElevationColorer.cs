using System;
using System.Reflection;
using Valtenor.DemLibrary.Algorithms.Hillshading;
using Valtenor.DemLibrary.Shading;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;
using log4net;

namespace Valtenor.DemLibrary.Algorithms
{
    /// <summary>
    /// Color diagram generator.
    /// </summary>
    public class ElevationColorer : ReliefImageGeneratorBase, IElevationColorer
    {
        /// <summary>
        /// Set on every call and read by ElevationColoringGeneratorFunc rather than passed to it,
        /// so each call replaces the method used by this instance.
        /// </summary>
        private IElevationColoringMethod coloringMethod;
        public ElevationColorer(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
            : base(srsRegistry, srsTransformationService)
        {
        }

        #region IElevationColorer Members

        /// <summary>
        /// Generates bitmap where color coding of elevation is shown..
        /// </summary>
        /// <param name="dem">DEM elevation data.</param>
        /// <param name="mapArea">Map area that is requested to be generated.</param>
        /// <param name="bitmapSrid">SRID of target Bitmap representation to be rendered (image projection).</param>
        /// <param name="sampleRate">Sample rate of SRTM data to use (1.0 - 100%, 0.2 - 20% of original SRTM data).</param>
        /// <param name="coloringMethod">Coloring method to be used to produce color coding.</param>
        /// <returns>Bitmap where the coloring of the DEM elevation data representes elevation of a cell.</returns>
        public IBitmapRaster GenerateElevationColoringImage(
            IRaster dem,
            BoundingBox mapArea,
            int bitmapSrid,
            double sampleRate,
            IElevationColoringMethod coloringMethod
            )
        {
            // The logged size is the DEM's cell count, not the size of the bitmap produced.
            log.InfoFormat("Generating elevation colored relief ({0}x{1}) for SRID {2}...", dem.RasterWidth, dem.RasterHeight, bitmapSrid);

            // Must be assigned before GenerateBitmap, because the generator function reads this
            // field for every pixel.
            this.coloringMethod = coloringMethod;
            return GenerateBitmap(dem, mapArea, bitmapSrid, sampleRate, ElevationColoringGeneratorFunc);
        }

        #endregion

        private void ElevationColoringGeneratorFunc(int frame)
        {
            // Each frame renders a band of rows, and the last band is clipped to the bitmap
            // height. For example, with RowsPerFrame 64 and BitmapHeight 150, frame 2 covers rows
            // 128 to 149.
            int startRow = frame * RowsPerFrame;
            int endRow = Math.Min(BitmapHeight, (frame + 1) * RowsPerFrame);
            for (int bitmapY = startRow; bitmapY < endRow; ++bitmapY)
            {
                for (int bitmapX = 0; bitmapX < BitmapWidth; ++bitmapX)
                {
                    // calculate x and y in Dem data...
                    IPointD2 bitmapCoordinates = ResultRaster.GetCellCoordinates(bitmapX, bitmapY);
                    IPointD2 demCoordinates = Bitmap2DemTransform.Transform(bitmapCoordinates);
                    Point2<int> demLocalXY = RasterUtils.GetCellLocalCoordinates(Dem, demCoordinates);
                    // Pixels whose position falls outside the DEM are skipped and keep whatever
                    // the bitmap already held.
                    if (demLocalXY.X >= 0 && demLocalXY.Y >= 0
                        && demLocalXY.X < Dem.RasterWidth && demLocalXY.Y < Dem.RasterHeight)
                    {
                        double? z = Dem.GetCellValueDouble(demLocalXY.X, demLocalXY.Y);
                        // A cell with no value also leaves its pixel unset.
                        if (z.HasValue)
                        {
                            int color = coloringMethod.CalculateColor(z.Value);
                            // FromArgb(int) reads the value as packed 32-bit ARGB, so the coloring
                            // method's alpha byte is kept.
                            Bitmap.SetPixel(bitmapX, bitmapY, System.Drawing.Color.FromArgb(color));
                        }
                    }
                }
            }
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
