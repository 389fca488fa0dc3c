/*
 * Traces contour lines from a raster at regular elevation steps. Isoplete derives the stepped
 * range from raster statistics and the optional limits in the settings, then handles each
 * elevation in a loop body of its own. Each body builds a fresh AdjacencyMatrix, scans every edge
 * position, and traces a whole line from each edge that is still marked with ExtractIsohypseData.
 * Tracing zeroes edges as it goes, so no line is traced twice. Each traced line is packed into an
 * IsohypseDefinition. Lines with fewer than three points are dropped, and the rest are collected
 * per elevation before being added under a lock to the shared result set.
 */
using System;
using Valtenor.Common.Tasks;
using Valtenor.DemLibrary.Isohypses;
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;
using Valtenor.Misc;
using Valtenor.Rasters;
using System.Threading.Tasks;

namespace Valtenor.DemLibrary.Isopleting
{
    public class Brirera5IsopletingAlgorithm : IIsopletingAlgorithm
    {
        #region Constructors
        /// <summary>
        /// Used for progress, messages and abort checks; each Isoplete call derives a parallel
        /// child context from it.
        /// </summary>
        private ITaskExecutionContext taskExecutionContext;
        public Brirera5IsopletingAlgorithm(Common.Tasks.ITaskExecutionContext taskExecutionContext)
        {
            this.taskExecutionContext = taskExecutionContext;
        }
        #endregion

        public IContoursSet Isoplete(IRaster dem, IsopleteSettings settings)
        {
            RasterStatistics demStatistics = RasterUtils.CalculateStatistics(dem);

            double elevationInterval = settings.ElevationInterval;

            double lowestElevationToCheck = demStatistics.MinValue;
            if (settings.MinElevation != null)
                lowestElevationToCheck = Math.Max(lowestElevationToCheck, settings.MinElevation.Value);

            double highestElevationToCheck = demStatistics.MaxValue;
            if (settings.MaxElevation != null)
                highestElevationToCheck = Math.Min(highestElevationToCheck, settings.MaxElevation.Value);

            // Both ends are snapped down to a multiple of the interval. Example: interval 20, data
            // range 113 to 487 gives levels from 100 to 480.
            double minElevation = Math.Floor(lowestElevationToCheck / elevationInterval) * elevationInterval;
            double maxElevation = Math.Floor(highestElevationToCheck / elevationInterval) * elevationInterval;
            // An empty raster yields null, not an empty set.
            if (dem.IsEmpty)
                return null;

            ContoursSet isos = new ContoursSet(dem.Srid);

            // Rounding absorbs floating-point error in the division. In the example, (480 - 100) /
            // 20 = 19, so there are 20 levels.
            int elevationsCount = (int)Math.Round((maxElevation - minElevation) / elevationInterval, 0) + 1;

            ITaskExecutionContext parallelExecutionContext = taskExecutionContext.CreateParallelTaskExecutionContext();

            // A zero range means a single level; progress is then reported as 0, which avoids
            // dividing by zero.
            double elevationRange = maxElevation - minElevation;
            ParallelWrapper.For(0, elevationsCount, delegate(int index, ParallelLoopState loopState)
            {
                double elevation = minElevation + index * elevationInterval;
                parallelExecutionContext.ReportProgress((MathExt.IsNotZero(elevationRange))
                        ? (int)((elevation - minElevation) * 100 / elevationRange)
                        : 0);
                parallelExecutionContext.Write("Analyzing elevation {0}", elevation);

                if (parallelExecutionContext.ShouldAbort)
                {
                    // Without a loop state, only this iteration returns early.
                    if (loopState != null)
                        loopState.Stop();
                    return;
                }
                ContoursForElevation isosForElevation = new ContoursForElevation(elevation);

                // Each level gets its own matrix because tracing destroys the edge marks, and this
                // keeps the iterations independent.
                AdjacencyMatrix adjMatrix = new AdjacencyMatrix(dem);
                adjMatrix.CalculateAdjacency(dem, elevation);

                int matrixSizeX = adjMatrix.Width;
                int matrixSizeY = adjMatrix.Height;

                for (int x = 0; x < matrixSizeX; x++)
                {
                    for (int y = 0; y < matrixSizeY; y++)
                    {
                        // Only edge positions, those with odd x+y, can start a line.
                        if ((x + y) % 2 == 0)
                            continue;

                        if (y % 2 == 0 && x >= matrixSizeX - 1)
                            continue;

                        if (x % 2 == 0 && y >= matrixSizeY - 1)
                            continue;

                        // The mark is read at scan time, so edges already consumed by earlier
                        // traces at this level are skipped.
                        if (adjMatrix.IsAdjacent(x, y))
                        {
                            IsohypseData isohypseData = new IsohypseData(elevation);
                            ExtractIsohypseData(isohypseData, dem, adjMatrix, x, y, true);
                            IsohypseDefinition isohypseDefinition = isohypseData.ConvertToIsohypseDefinition(elevation, dem);
                            // Points collapses consecutive duplicate positions, so short or
                            // degenerate fragments fall below three points and are discarded.
                            if (isohypseDefinition.Points.PointsCount >= 3)
                                isosForElevation.AddContourLine(isohypseDefinition);
                        }
                    }
                }

                if (!isosForElevation.IsEmpty)
                {
                    lock (isos)
                        isos.AddElevation(isosForElevation);
                }
                return;
            });

            return isos;
        }

        /// <summary>
        /// Walks one contour through the matrix from a marked start edge, turning the stored edge
        /// value into a direction. On a horizontal edge, 1 gives 0 and 2 gives 2; on a vertical
        /// edge, 1 gives 3 and 2 gives 1. The forward pass records the start and a first point,
        /// whose movement 3 fills slot 0, which the point walk never reads. If the line does not
        /// close, a second, backward pass from the same start collects the part behind it.
        /// </summary>
        private static void ExtractIsohypseData(IsohypseData isohypseData, IRaster dem, AdjacencyMatrix adjacencyMatrix, int startX, int startY, bool forwardFlow)
        {
            int direction;
            if (startX % 2 == 1)
            {
                if (adjacencyMatrix.Storage.GetValue(startX, startY) == 1)
                    direction = 0;
                else
                    direction = 2;
            }
            else
            {
                if (adjacencyMatrix.Storage.GetValue(startX, startY) == 1)
                    direction = 3;
                else
                    direction = 1;
            }

            int currentX = startX;
            int currentY = startY;

            if (forwardFlow)
            {
                isohypseData.InitialDirection = (byte)direction;
                isohypseData.StartX = startX;
                isohypseData.StartY = startY;
                var factor = CalculateElevationFactor(dem, isohypseData.Elevation, currentX, currentY, direction);
                isohypseData.AddPoint(3, factor, forwardFlow);
            }

            bool horizontalMovement;
            bool forwardMovement;
            do
            {
                horizontalMovement = currentX % 2 == 1;
                // In the backward pass the step sign is inverted, so the walk moves along the line
                // away from the start in the other direction.
                forwardMovement = (direction < 2) ^ !forwardFlow;

                bool movementFound = false;

                // Relative moves are tried in the order 2, 1, 0, and the first marked neighbouring
                // edge wins.
                for (int relativeDirection = 2; relativeDirection >= 0; relativeDirection--)
                {
                    Point2<int> offsets;
                    if (horizontalMovement)
                        offsets = IsohypseDefinition.HorizontalMovementOffsets[relativeDirection];
                    else
                        offsets = IsohypseDefinition.VerticalMovementOffsets[relativeDirection];

                    // Offsets are in the doubled grid. Example: from horizontal edge (3,2) moving
                    // forward, relative move 1 uses offset (0,2) and reaches the parallel edge
                    // (3,4).
                    int newX = currentX + offsets.X * (forwardMovement ? 1 : -1);
                    int newY = currentY + offsets.Y * (forwardMovement ? 1 : -1);
                    // Near the raster border the offsets can leave the matrix; there the line ends
                    // open.
                    if (newX >= 0 && newY >= 0 && newX < adjacencyMatrix.Storage.Width && newY < adjacencyMatrix.Storage.Height && adjacencyMatrix.IsAdjacent(newX, newY))
                    {
                        currentX = newX;
                        currentY = newY;
                        // Clearing the consumed edge prevents walking back over it and keeps the
                        // scan in Isoplete from starting another line there.
                        adjacencyMatrix.Storage.SetValue(0, currentX, currentY);

                        // The start edge is still marked, because it is only cleared at the end,
                        // so a loop can come back to it and be detected as closed.
                        if (currentX == isohypseData.StartX && currentY == isohypseData.StartY)
                        {
                            isohypseData.IsClosed = true;
                            //we reached beginning, whole isohypse is closed now

                        }
                        else
                        {
                            direction = IsohypseDefinition.Redirect(direction, relativeDirection);

                            var factor = CalculateElevationFactor(dem, isohypseData.Elevation, currentX, currentY, direction);
                            isohypseData.AddPoint((byte)relativeDirection, factor, forwardFlow);
                            // During the backward pass every new point is prepended, so the
                            // recorded start moves to it along with its direction.
                            if (!forwardFlow)
                            {
                                isohypseData.StartX = currentX;
                                isohypseData.StartY = currentY;
                                isohypseData.InitialDirection = (byte)direction;
                            }
                        }
                        movementFound = true;
                        break;
                    }
                }

                if (!movementFound)
                    break;
            } while (true);

            // An open line may extend behind the start, so the same start is traced again in
            // reverse.
            if (forwardFlow && !isohypseData.IsClosed)
            {
                ExtractIsohypseData(isohypseData, dem, adjacencyMatrix, startX, startY, false);
            }
            // The start edge is cleared only after both passes have used it.
            adjacencyMatrix.Storage.SetValue(0, startX, startY);
        }

        /// <summary>
        /// Converts an edge position to the two cell coordinates it joins by halving, then returns
        /// how far the elevation lies between their values. Example: direction 0 at (5,2) joins
        /// cells (2,1) and (3,1); with values 10 and 30 and elevation 20, the result is 0.5.
        /// Directions 2 and 1 swap start and end, so the fraction is measured from the other cell.
        /// </summary>
        public static double CalculateElevationFactor(IRaster dem, double elevation, int x, int y, int direction)
        {
            int startX, endX, startY, endY;
            switch (direction)
            {
                case 0:
                    // " /|" line
                    if (x < 0)
                        throw new ArgumentOutOfRangeException("x");

                    startX = (x - 1) / 2;
                    endX = startX + 1;
                    startY = endY = y / 2;
                    break;
                case 1:
                    // " -|" line
                    if (y < 0)
                        throw new ArgumentOutOfRangeException("y");

                    startX = endX = x / 2;
                    endY = (y - 1) / 2;
                    startY = endY + 1;
                    break;
                case 2:
                    // " \|" line
                    if (x < 0)
                        throw new ArgumentOutOfRangeException("x");

                    endX = (x - 1) / 2;
                    startX = endX + 1;
                    startY = endY = y / 2;
                    break;
                case 3:
                    // " |" line
                    if (y < 0)
                        throw new ArgumentOutOfRangeException("y");

                    startX = endX = x / 2;
                    startY = (y - 1) / 2;
                    endY = startY + 1;
                    break;
                default:
                    throw new InvalidOperationException();
            }
            // The .Value calls rely on both cells holding values, which holds for every edge that
            // CalculateAdjacency marks.
            double startElevation = dem.GetCellValueDouble(startX, startY).Value;
            double elevationDifference = dem.GetCellValueDouble(endX, endY).Value - startElevation;
            if (MathExt.IsNotZero(elevationDifference))
            {
                double factor = (elevation - startElevation) / elevationDifference;
                return factor;
            }
            else
            {
                // Equal cell values give 0. A marked edge cannot produce this, because its values
                // differ strictly.
                return 0.0;
            }
        }
    }
}
