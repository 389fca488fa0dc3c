/*
 * Static terrain helpers for elevation rasters. GetMovingWindow fills a 3x3 array with
 * neighbouring cell values, indexed window[column][row] with [1][1] as the centre.
 * CalculateAspectAndSlopeForMovingWindow turns such a window into slope and aspect, using cell
 * sizes converted to meters by the SRS at the given point. CalculateElevation bilinearly
 * interpolates a height at a fractional cell position. In the slope code, Double.MinValue marks a
 * cell with no data.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;
using Valtenor.Geometry;

namespace Valtenor.DemLibrary
{
    public static class DemUtilities
    {
        /// <summary>
        /// Calculates cell geografic cell size in meters.
        /// </summary>
        /// <param name="dem">DEM.</param>
        /// <param name="srs">Spatial reference system.</param>
        /// <returns>Cell size in meters.</returns>
        public static IPointD2 CalculateCellSizeInMeters(IRaster dem, ISpatialReferenceSystem srs, double x, double y)
        {
            // The cell width and height are passed with their signs, whereas the slope method
            // below takes absolute values first.
            return srs.ConvertToMeters(new PointD2(x, y), new PointD2(dem.CellWidth, dem.CellHeight));
        }

        /// <summary>
        /// Calculates slope and aspect at a given location with a 3x3 moving window.
        /// </summary>
        /// <param name="window">Moving window.</param>
        /// <param name="dem">DEM.</param>
        /// <param name="srs">Spatial reference system.</param>
        /// <param name="aspect">Output. Aspect. Ranges from 0 to 2*PI.</param>
        /// <param name="slope">Output. Slope. Ranges from 0 to PI/2.</param>
        /// <returns>Returns true if aspect and slope could be calculated.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "5#")]
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "6#")]
        public static bool CalculateAspectAndSlopeForMovingWindow(
            double x, double y, double[][] window, 
            IRaster dem, ISpatialReferenceSystem srs,
            out double aspect, out double slope)
        {
            // A true return with NaN outputs means there is no data; false means the arithmetic
            // itself produced NaN.
            aspect = Double.NaN;
            slope = Double.NaN;
           
            if (MathExt.AlmostEquals(window[1][1], Double.MinValue))
            {
                return true;
            }

            var min = Double.MaxValue;
            var max = Double.MinValue;
            // Only the eight neighbours are scanned; min ends at Double.MinValue if any of them is
            // a no-data cell.
            for (int y2 = 0; y2 < 3; y2++)
            {
                for (int x2 = 0; x2 < 3; x2++)
                {
                    if (x2 != 1 || y2 != 1)
                    {
                        min = Math.Min(min, window[x2][y2]);
                        max = Math.Max(max, window[x2][y2]);
                    }
                }
            }

            if (MathExt.AlmostEquals(min, Double.MinValue))
            {
                return true;
            }

            double value = window[1][1];
            // A near-flat window gets slope 0 and aspect 0; for example, a centre of 100.05 with
            // neighbours between 100.0 and 100.08 passes all three checks.
            if (Math.Abs(value - min) <= 0.1 // slightly larger tolerance than in comparison functions
                && Math.Abs(value - max) <= 0.1
                && max - min <= 0.1)
            {
                slope = 0;
                aspect = 0;
                return true;
            }

            // Absolute values are used here; the sign of CellHeight is applied to the aspect
            // further down.
            var cellSize = new PointD2(System.Math.Abs(dem.CellWidth), System.Math.Abs(dem.CellHeight));
            IPointD2 cellSizeInMeters = srs.ConvertToMeters(new PointD2(x, y), cellSize);

            double cellWidthInMeters = cellSizeInMeters.X;
            double cellHeightInMeters = cellSizeInMeters.Y;

            // West column (window[0]) minus east column (window[2]) with weights 1,2,1, over 8
            // cell widths; for example, a west column 8 m higher with 10 m cells gives (8+16+8)/80
            // = 0.4, and 0/0 from a zero converted width gives NaN.
            double dx = ((window[0][0] + 2 * window[0][1] + window[0][2])
                  - (window[2][0] + 2 * window[2][1] + window[2][2])) / (8 * cellWidthInMeters);
            if (Double.IsNaN(dx))
            {
                return false;
            }

            // Row 0 minus row 2 with the same 1,2,1 weights, divided by 8 cell heights in meters.
            double dy = ((window[0][0] + 2 * window[1][0] + window[2][0])
                  - (window[0][2] + 2 * window[1][2] + window[2][2])) / (8 * cellHeightInMeters);
            if (Double.IsNaN(dy))
            {
                return false;
            }

            double gradient = Math.Sqrt(dx * dx + dy * dy);
            // For example, dx 0.4 and dy 0.3 give a gradient of 0.5 and a slope of atan(0.5),
            // about 0.464 rad.
            slope = Math.Atan(gradient); // slope
            // Atan2 returns a value in (-PI, PI], which is shifted into [0, 2*PI) below.
            aspect = Math.Atan2(dy, dx); // aspect

            // A negative CellHeight flips the sign of the aspect to account for the row direction.
            if (dem.CellHeight < 0)
            {
                aspect = -aspect;
            }

            if (aspect < 0)
            {
                aspect += Math.PI * 2;
            }

            // Zero is kept for windows with no gradient, so a real gradient pointing at angle 0
            // (for example dx 0.4, dy 0) is reported as 2*PI.
            if (MathExt.IsNotZero(dx) || MathExt.IsNotZero(dy))
            {                
                if (MathExt.IsZero(aspect))
                {
                    aspect = Math.PI * 2;
                }
            }
            else
            {
                aspect = 0;
            }

            return true;
        }

        /// <summary>
        /// Returns false at the first null cell; by then part of the window may already have been
        /// overwritten. The window must hold three arrays of at least three values each.
        /// </summary>
        public static bool GetMovingWindow(IRasterArray dem, double[][] window, int x, int y)
        {
            for (int rx = -1; rx <= 1; rx++)
            {
                for (int ry = -1; ry <= 1; ry++)
                {
                    double? currentElevation = dem.GetCellValueDouble(x + rx, y + ry);
                    if (currentElevation == null)
                    {
                        return false;
                    }

                    window[rx + 1][ry + 1] = (double)currentElevation.Value;
                }
            }

            return true;
        }

        // http://spatialanalysisonline.com/HTML/index.html?bilinear_interpolation.htm
        // http://everything2.com/title/Bilinear+interpolation+formula+problem

        public static double? CalculateElevation(IRasterArray dem, double x, double y)
        {
            // For example, x 3.25 and y 7.5 give x1 3, x2 4, y1 7 and y2 8; an integer coordinate
            // makes both bounds the same cell.
            int x1 = (int)Math.Floor(x);
            int x2 = (int)Math.Ceiling(x);
            int y1 = (int)Math.Floor(y);
            int y2 = (int)Math.Ceiling(y);
            // All four corner cells must lie inside the raster, otherwise null is returned.
            if (x1 < 0 || x2 >= dem.RasterWidth || y1 < 0 || y2 >= dem.RasterHeight)
            {
                return null;
            }

            // Order: [0] (x1,y1), [1] (x2,y1), [2] (x1,y2), [3] (x2,y2); heights are read as Int16
            // values.
            short?[] ccs = new short?[] 
            {
                dem.GetCellValueInt16(x1, y1),
                dem.GetCellValueInt16(x2, y1),
                dem.GetCellValueInt16(x1, y2),
                dem.GetCellValueInt16(x2, y2),
            };

            double? e1;
            // If one cell of the row is missing, the other is used without weighting; if both are
            // missing, the row value is null.
            if (ccs[0] == null)
            {
                e1 = ccs[1];
            }
            else if (ccs[1] == null)
            {
                e1 = ccs[0];
            }
            else
            {
                double a = x - x1; // horizontal factor
                // For example, 100 and 120 with a = 0.25 give 105.
                e1 = a * (ccs[1].Value - ccs[0].Value) + ccs[0].Value;
            }

            double? e2;
            if (ccs[2] == null)
            {
                e2 = ccs[3];
            }
            else if (ccs[3] == null)
            {
                e2 = ccs[2];
            }
            else
            {
                double a = x - x1; // horizontal factor
                e2 = a * (ccs[3].Value - ccs[2].Value) + ccs[2].Value;
            }

            // If one row is missing, the other row's value is returned without vertical weighting.
            if (e1 == null)
            {
                return e2;
            }

            if (e2 == null)
            {
                return e1;
            }

            double b = y - y1; // vertical factor
            // For example, e1 105 and e2 115 with b = 0.5 give 110.
            return (e2.Value - e1.Value) * b + e1.Value;
        }
    }
}
