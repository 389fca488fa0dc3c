using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Isohypses
{
    /// <summary>
    /// Compact contour line: bytes 0-1 hold the start Y, bytes 2-3 the start X, and byte 4 the
    /// direction in bits 0-1 with the closed flag in bit 3. Move codes follow at two bits each,
    /// then one elevation factor byte per point.
    /// </summary>
    public class IsohypseDefinition : IContourLine
    {
        #region Variable declaration
        [SuppressMessage("Microsoft.Security", "CA2105:ArrayFieldsShouldNotBeReadOnly")]
        public static readonly Point2<int>[] HorizontalMovementOffsets = new Point2<int>[] { new Point2<int>(-1, 1), new Point2<int>(0, 2), new Point2<int>(1, 1) };
        [SuppressMessage("Microsoft.Security", "CA2105:ArrayFieldsShouldNotBeReadOnly")]
        public static readonly Point2<int>[] VerticalMovementOffsets = new Point2<int>[] { new Point2<int>(1, 1), new Point2<int>(2, 0), new Point2<int>(1, -1) };

        private IPointD2 origin;
        private double cellWidth, cellHeight;
        private byte[] data;
        private readonly double elevation;
        private int movementsCount; // this property is size of elevation factors array. Movements array is just
        // quarter of it.
        #endregion

        public IsohypseDefinition(IRaster dem,
                                   double elevation, int movementsCount,
                                   byte initialDirection, bool isClosed)
        {
            this.elevation = elevation;
            this.movementsCount = movementsCount;
            this.origin = dem.Origin;
            this.cellWidth = dem.CellWidth;
            this.cellHeight = dem.CellHeight;
            // Sized for five header bytes, the packed moves and one factor byte per move.
            data = new byte[DataArrayNeededSize];
            data[4] = (byte)(initialDirection | (isClosed ? (0x1 << 3) : 0));
        }

        public IsohypseDefinition(double elevation,
                                   IPointD2 origin, double cellWidth, double cellHeight,
                                   int movementsCount,
                                   byte[] data)
        {
            this.elevation = elevation;
            this.origin = origin;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
            this.movementsCount = movementsCount;
            this.data = data;
        }

        /// <summary>
        /// Only two bits are read, so directions must be 0 to 3.
        /// </summary>
        public int InitialDirection { get { return data[4] & 0x3; } }

        #region IIsopleth Members

        public double Elevation
        {
            get { return elevation; }
        }

        public bool IsClosed
        {
            get { return (data[4] & (0x1 << 3)) != 0; }
        }

        public IPointD2List Points
        {
            get { return CalculateIsohypsePoints(); }
        }

        public Bounds2 Bounds
        {
            get
            {
                return new Bounds2(Points);
            }
        }

        #endregion

        public int MovementsCount
        {
            get { return movementsCount; }
        }

        public short StartingX
        {
            get { return BitConverter.ToInt16(data, 2); }
            set { Buffer.BlockCopy(BitConverter.GetBytes((short)value), 0, data, 2, 2); }
        }

        public short StartingY
        {
            get { return BitConverter.ToInt16(data, 0); }
            set { Buffer.BlockCopy(BitConverter.GetBytes((short)value), 0, data, 0, 2); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] Data { get { return data; } }

        public IPointD2 Origin
        {
            get { return origin; }
        }

        public double CellWidth
        {
            get { return cellWidth; }
        }

        public double CellHeight
        {
            get { return cellHeight; }
        }

        #region conversion functions
        /// <summary>
        /// Linear interpolation, e.g. x1 2, x2 4 and factor 0.25 give 2.5.
        /// </summary>
        public static double CalculatePlacement(int x1, int x2, double factor)
        {
            return factor * (x2 - x1) + x1;
        }

        /// <summary>
        /// Converts from edge coordinates to elevation data coordinate, which is in center of first
        /// cell.
        /// </summary>
        /// <remarks>
        /// Edge coordinates are coordinates at nodes and center of edges between nodes, with
        /// format of x.5 (numbers with decimals)
        /// </remarks>
        public static double ConvertFromEdgeCoordinate(double value)
        {
            // Matrix coordinates are twice raster coordinates, so 3 becomes 1.5 cells.
            return value / 2.0;
        }
        #endregion

        public byte GetElevationFactor(int movementIndex)
        {
            return data[ElevationFactorsStartingIndex + movementIndex];
        }

        /// <summary>
        /// Four moves share a byte, e.g. move 5 lies in byte 6 at bits 2-3.
        /// </summary>
        public byte GetMovement(int movementIndex)
        {
            int intId = movementIndex / 4;
            int positionInInt = movementIndex % 4;
            return (byte)(((data[5 + intId] & (0x3 << positionInInt * 2)) >> positionInInt * 2) & 0x3);
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "direction+4")]
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "1-relativeDirection")]
        public static int Redirect(int direction, int relativeDirection)
        {
            // first we need to calculate relative direction from new direction and old absolute (from prev. node) direction
            // for this we use fact, that direction value is same as position of move in following enumeration:
            // 0 -1---1- 2| 1
            // 3 +---+---+ 1
            // 3 -2---0- 2| 0

            // now going back to our moves, midle move (1) is always beeing staight, so this will not cause any change to node numbers
            // right move, if we want to calculate relative move after straight direction from right (2), we need fake that we got
            // from relative position RIGHT, so we  minus (1 - relativeMove), which is (1 - 0),
            // if we do that with old move left (0) we need to minus (1 - 2)

            // modulo 4 is here just to make rollover from 0 to 3. C# is known to return negative or more than 4 indexes 
            // after operations like 0 - 1 % 4.

            direction -= (1 - relativeDirection);
            // Turning left or right shifts the direction by one and going straight keeps it, e.g.
            // direction 0 with move 0 gives 3.
            direction = (direction + 4) % 4; // added 4, so we prevent negative indexes (-1)

            return direction;
        }

        /// <summary>
        /// Saves and adds new point to end of line.
        /// </summary>
        public void SetMovement(int movementIndex, byte movement, byte elevationFactor)
        {
            int intId = movementIndex / 4;
            int positionInInt = movementIndex % 4;
            int elevationFactorsStartingIndex = ElevationFactorsStartingIndex;
            // modifies packed bits representing movements for current point
            byte dataByte = data[5 + intId];
            // Clears the two bits first, so overwriting a move is allowed.
            dataByte &= (byte)~(0x3 << (positionInInt * 2));
            dataByte |= (byte)(movement << positionInInt * 2);
            data[5 + intId] = dataByte;

            // copies elevation factor for current point into data array
            data[elevationFactorsStartingIndex + movementIndex] = elevationFactor;
        }

        private int DataArrayNeededSize
        {
            get { return ElevationFactorsStartingIndex + movementsCount; }
        }

        /// <summary>
        /// Contains index value on which where elevation factors (raw bytes) starts in data array.
        /// </summary>
        private int ElevationFactorsStartingIndex
        {
            get
            {
                // Five header bytes plus one byte per four moves, rounded up; 5 moves start
                // factors at byte 7.
                return 5 + (int)Math.Ceiling(movementsCount / (4d));
            }
        }

        /// <summary>
        /// Decodes the points by replaying the moves from the start edge. A closed line repeats its
        /// first point at the end.
        /// </summary>
        private PointD2List CalculateIsohypsePoints()
        {
            PointD2List points = new PointD2List(MovementsCount + (IsClosed ? 1 : 0));
            // 2 bits are used to store initial direction of movement for reation of isohypsePoints
            int direction = InitialDirection;
            int currentX = StartingX;
            int currentY = StartingY;
            double lastX = 0;
            double lastY = 0;
            for (int movementIndex = 0; movementIndex < MovementsCount; movementIndex++)
            {
                // The first point sits on the start edge itself, so its move code is never
                // applied.
                if (movementIndex > 0)
                {
                    // code for changing direction using previous movement
                    byte movement = GetMovement(movementIndex);
                    // it maps coordinate from point.X or point.Y to one injection dimension, so
                    // we always know where to look for datapoint.
                    // Note: we don't do any linear interpolations between points in isohypse. Such
                    // would create big array one big elevation matrix, so we just do lineat view.
                    bool horizontalMovement = currentX % 2 == 1;
                    bool forwardMovement = direction < 2;

                    Point2<int> offset;
                    if (horizontalMovement)
                        offset = HorizontalMovementOffsets[movement];
                    else
                        offset = VerticalMovementOffsets[movement];

                    currentX += offset.X * (forwardMovement ? 1 : -1);
                    currentY += offset.Y * (forwardMovement ? 1 : -1);
                    direction = Redirect(direction, movement);
                }
                int x1, x2, y1, y2;
                switch (direction)
                {
                    case 0:
                        // " /|" line
                        x1 = currentX - 1;
                        x2 = currentX + 1;
                        y1 = y2 = currentY;
                        break;
                    case 1:
                        // " -|" line
                        x1 = x2 = currentX;
                        y2 = currentY - 1;
                        y1 = currentY + 1;
                        break;
                    case 2:
                        // " \|" line
                        x2 = currentX - 1;
                        x1 = currentX + 1;
                        y1 = y2 = currentY;
                        break;
                    case 3:
                        // " |" line
                        x1 = x2 = currentX;
                        y1 = currentY - 1;
                        y2 = currentY + 1;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
                var elevationFactor = this.GetElevationFactor(movementIndex) / 256.0;
                double pointX = CalculatePlacement(x1, x2, elevationFactor);
                double pointY = CalculatePlacement(y1, y2, elevationFactor);
                var x3 = origin.X + ConvertFromEdgeCoordinate(pointX) * cellWidth;
                var y3 = origin.Y + ConvertFromEdgeCoordinate(pointY) * cellHeight;

                // Consecutive duplicate points are skipped.
                if (points.PointsCount <= 0 || lastX != x3 || lastY != y3)
                {
                    points.AddPoint(x3, y3);
                    lastX = x3;
                    lastY = y3;
                }
            }

            // this ensures that closed isohypses are rendered correctly, with start coordinate 
            // exactly same as end coorsinate for preventing possitioning errors.
            if (IsClosed && points.PointsCount >= 2)
                points.AddPoint(points.GetPointD2(0));

            return points;
        }
    }
}
