/*
 * Base for spatial reference systems whose parameters are fixed in code. A subclass passes its
 * datum to the constructor and overrides the abstract identity members. It also overrides
 * whichever projection parameters differ from the defaults here: scale 1, origin and false offsets
 * 0, no prime-meridian offset, axis order "enu". Coordinate conversion, metre conversion and
 * projection creation are left wholly to each subclass.
 */
using Valtenor.Geometry;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    public abstract class BuiltInSrsBase : ISpatialReferenceSystem
    {
        /// <summary>
        /// Set once by the constructor and may be null, since some subclasses pass no datum.
        /// </summary>
        private readonly IDatum datum;

        public abstract int? EpsgCode { get; }
        public abstract int Srid { get; }
        public abstract string SrsId { get; }
        public abstract string SrsName { get; }
        public virtual double Alpha { get { return 0; } }
        public virtual string Axis { get { return "enu"; } }
        public IDatum Datum { get { return datum; } }
        /// <summary>
        /// Read through the datum on every access, so it has no storage of its own and always
        /// matches the datum's ellipsoid.
        /// </summary>
        public IEllipsoid Ellipsoid { get { return datum.Ellipsoid; } }
        public virtual double? FromGreenwich { get { return null; } }
        public virtual double K0 { get { return 1.0; } }
        public virtual double Lat0 { get { return 0; } }
        public virtual double Lat1 { get { return 0; } }
        public virtual double Lat2 { get { return 0; } }
        public virtual double LatTs { get { return 0; } }
        public virtual double Long0 { get { return 0; } }
        public virtual double LongC { get { return 0; } }
        public virtual string Nadgrids { get { return null; } }
        public virtual bool RA { get { return false; } }
        /// <summary>
        /// Not virtual, so every built-in system reports null here.
        /// </summary>
        public double? ToMeter { get { return null; } }
        public virtual string Units { get { return null; } }
        public virtual bool UtmSouth { get { return false; } }
        public virtual double X0 { get { return 0; } }
        public virtual double Y0 { get { return 0; } }
        public virtual int Zone { get { return 0; } }

        protected BuiltInSrsBase(IDatum datum)
        {
            this.datum = datum;
        }

        public abstract void Initialize();

        public abstract void Inverse(double?[] coords);
        public abstract void Forward(double?[] coords);
        public abstract IPointD2 ConvertToMeters(IPointD2 location, IPointD2 offset);
        public abstract IMapProjectionSystem CreateDefaultMapProjection();
    }
}
