/*
 * Collects one traced contour in growable lists before it is packed. ExtractIsohypseData sets the
 * start edge, initial direction and closure, and adds points through AddPoint. Forward-pass points
 * go to the end and backward-pass points to the front, with the start fields moved to each new
 * front point. ConvertToIsohypseDefinition then packs everything into an IsohypseDefinition's byte
 * array.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.DemLibrary.Isohypses;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Isopleting
{
    public class IsohypseData
    {
        private byte initialDirection;
        private bool isClosed;
        private readonly double elevation;
        private int startX;
        private int startY;
        private List<double> elevationFactors = new List<double>();
        private List<byte> movements = new List<byte>();

        public IsohypseData(double elevation)
        {
            this.elevation = elevation;
        }

        public double Elevation
        {
            get { return elevation; }
        }

        public IList<double> ElevationFactors
        {
            get { return elevationFactors; }
        }

        public byte InitialDirection
        {
            get { return initialDirection; }
            set { initialDirection = value; }
        }

        public bool IsClosed
        {
            get { return isClosed; }
            set { isClosed = value; }
        }

        public IList<byte> Movements
        {
            get { return movements; }
        }

        public int StartX
        {
            get { return startX; }
            set { startX = value; }
        }

        public int StartY
        {
            get { return startY; }
            set { startY = value; }
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "2-direction")]
        public void AddPoint(byte direction, double factor, bool forwardFlow)
        {
            if (forwardFlow)
            {
                elevationFactors.Add(factor);
                movements.Add(direction);
            }
            else
            {
                elevationFactors.Insert(0, factor);
                // Backward moves are mirrored with 2 - direction: 0 and 2 swap and straight 1
                // stays, because the line will be walked the opposite way. Inserting at 1 keeps
                // the unused slot-0 movement in place.
                movements.Insert(1, (byte)(2 - direction));
            }
        }

        public IsohypseDefinition ConvertToIsohypseDefinition(double elevation, IRaster dem)
        {
            // The size is taken from the factor count; AddPoint always grows both lists together,
            // so it equals the movement count.
            IsohypseDefinition isohypseDefinition = new IsohypseDefinition(dem, elevation, elevationFactors.Count, InitialDirection, isClosed);
            // Start coordinates are stored as 16-bit values in the packed data.
            isohypseDefinition.StartingX = (short)this.StartX;
            isohypseDefinition.StartingY = (short)this.StartY;
            for (int movementIndex = 0; movementIndex < movements.Count; movementIndex++)
            {
                byte movement = this.Movements[movementIndex];
                // adds elevation information
                byte elevationFactor = (byte)(elevationFactors[movementIndex] * 256);

                isohypseDefinition.SetMovement(movementIndex, movement, elevationFactor);
            }
            return isohypseDefinition;
        }
    }
}
