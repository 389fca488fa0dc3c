/*
 * Renders a shaded-relief bitmap from a DEM raster. GenerateShadedReliefImage stores the chosen
 * shading method in a field and initializes it with the shading parameters. It then passes
 * HillshadingGeneratorFunc to the base class's GenerateBitmap as a per-frame callback. Each
 * callback call covers one band of bitmap rows: it maps every pixel back to a DEM cell, reads the
 * 3x3 elevation window around that cell to get slope and aspect, and asks the shading method for
 * the pixel color. The field must be set before GenerateBitmap runs, because the callback reads
 * it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using Valtenor.DemLibrary.Shading;
using Valtenor.Geometry;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;
using log4net;

namespace Valtenor.DemLibrary.Algorithms.Hillshading
{    /// <summary>
    /// Class responsible for generation of hillshaded images.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class Hillshader : ReliefImageGeneratorBase, IHillshader
    {
        /// <summary>
        /// Set on each GenerateShadedReliefImage call and read by HillshadingGeneratorFunc for
        /// every pixel it colors.
        /// </summary>
        private IShadingMethod shadingMethod;

        public Hillshader(ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
            :
                base(srsRegistry, srsTransformationService)
        {
        }

        #region IHillshader Members
        /// <summary>
        /// Generates relief image (hillshade) for an area requested.
        /// </summary>
        /// <param name="dem">DEM source data, should be in WGS84 (geographic coordinates in degrees).</param>
        /// <param name="mapArea">Render area (mapArea).</param>
        /// <param name="bitmapSrid">SRID of target Bitmap representation to be rendered (image projection)..</param>
        /// <param name="sampleRate">Sample rate of SRTM data to use (1.0 - 100%, 0.2 - 20% of original SRTM data).</param>
        /// <returns>Bitmap containing a relief for the map area (hillshade).</returns>
        public IBitmapRaster GenerateShadedReliefImage(
            IRaster dem,
            BoundingBox mapArea,
            int bitmapSrid,
            double sampleRate,
            IShadingMethod shadingMethod,
            ShadingParameters shadingParameters
            )
        {
            log.InfoFormat("Generating shaded relief ({0}x{1}) for SRID {2}...", dem.RasterWidth, dem.RasterHeight, bitmapSrid);

            this.shadingMethod = shadingMethod;
            // Initialized before any frame is generated, so every pixel is colored with the same
            // parameters.
            shadingMethod.Initialize(shadingParameters);

            IBitmapRaster result = GenerateBitmap(dem, mapArea, bitmapSrid, sampleRate, HillshadingGeneratorFunc);

            log.Info("Shaded relief generated.");

            return result;
        }

        #endregion

        /// <summary>
        /// Fills one frame of rows; the 3x3 elevation buffer is allocated once per call and
        /// overwritten for each pixel.
        /// </summary>
        private void HillshadingGeneratorFunc(int frame)
        {
            // Allocate 3 rows of neighboar elevations.
            var elevations = new[] { new[] { 0.0, 0.0, 0.0 }, new[] { 0.0, 0.0, 0.0 }, new[] { 0.0, 0.0, 0.0 } };
            int startRow = frame * RowsPerFrame;
            // Clamped so the last frame stops at the bitmap edge, e.g. RowsPerFrame 10 and
            // BitmapHeight 25 give frame 2 the rows 20 to 24.
            int endRow = Math.Min(BitmapHeight, (frame + 1) * RowsPerFrame);
            for (int bitmapY = startRow; bitmapY < endRow; ++bitmapY)
            {
                for (int bitmapX = 0; bitmapX < BitmapWidth; ++bitmapX)
                {
                    // calculate x and y in Dem data...
                    IPointD2 bitmapCoordinates = ResultRaster.GetCellCoordinates(bitmapX, bitmapY);
                    IPointD2 demCoordinates = Bitmap2DemTransform.Transform(bitmapCoordinates);
                    Point2<int> demLocalXY = RasterUtils.GetCellLocalCoordinates(Dem, demCoordinates);
                    // Skips the DEM's outermost cells so the 3x3 window stays inside the raster;
                    // with RasterWidth 100 only X from 1 to 98 qualifies. Pixels outside this
                    // range are left untouched.
                    if (demLocalXY.X >= 1 && demLocalXY.Y >= 1
                        && demLocalXY.X < (Dem.RasterWidth - 1) && demLocalXY.Y < (Dem.RasterHeight - 1))
                    {
                        double? z = Dem.GetCellValueDouble(demLocalXY.X, demLocalXY.Y);
                        if (z.HasValue)
                        {
                            // Pixels whose window is reported invalid, or whose center cell has no
                            // value, are not drawn.
                            bool isValid = DemUtilities.GetMovingWindow(Dem, elevations, demLocalXY.X, demLocalXY.Y);
                            if (isValid)
                            {
                                double slope, shadingAspect;
                                // Passes the DEM-space coordinates and the DEM SRS along with the
                                // window; aspect and slope come back through the out parameters.
                                DemUtilities.CalculateAspectAndSlopeForMovingWindow(demCoordinates.X, demCoordinates.Y, elevations, Dem, DemSrs,
                                                                                    out shadingAspect, out slope);
                                // The center entry of the window is the elevation of the cell
                                // itself.
                                double centralElevation = elevations[1][1];

                                Color color = shadingMethod.CalculateColor(centralElevation, shadingAspect, slope);

                                Bitmap.SetPixel(bitmapX, bitmapY, color);
                            }
                        }
                    }
                }
            }
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
