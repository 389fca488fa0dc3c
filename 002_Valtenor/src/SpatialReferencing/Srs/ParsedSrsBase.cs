/*
 * Base for spatial reference systems whose parameters are supplied as values rather than fixed in
 * code. Every projection parameter, the datum and the ellipsoid are settable properties that a
 * caller fills in before running Initialize, which supplies defaults for anything left unset.
 * Subclasses implement Forward and Inverse on the resulting values and can extend Initialize.
 * Unlike the built-in base, Ellipsoid is stored on its own and is not derived from Datum, so the
 * two must be set consistently.
 */
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing.Transformations;

namespace Valtenor.SpatialReferencing.Srs
{
    public abstract class ParsedSrsBase : ISpatialReferenceSystem
    {
        /// <summary>
        /// Defaults to 1 so an unset scale factor leaves projected distances unscaled, while every
        /// other numeric parameter defaults to 0.
        /// </summary>
        private double k0 = 1;
        private bool ra;

        public abstract void Inverse(double?[] coords);
        public abstract void Forward(double?[] coords);

        #region Implementation of IProjParameters

        public abstract string ProjectionCode { get; }
        public abstract string ProjectionName { get; }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public int? EpsgCode { get { throw new System.NotImplementedException(); } }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public int Srid { get { throw new System.NotImplementedException(); } }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public string SrsId { get { throw new System.NotImplementedException(); } }
        public string SrsName { get; set; }
        public double Alpha { get; set; }
        public IDatum Datum { get; set; }
        public string Axis { get; set; }
        public IEllipsoid Ellipsoid { get; set; }
        /// <summary>
        /// Nullable, like ToMeter, so an absent value can be told apart from 0.
        /// </summary>
        public double? FromGreenwich { get; set; }
        public double K0 { get { return k0; } set { k0 = value; } }
        public double Lat0 { get; set; }
        public double Lat1 { get; set; }
        public double Lat2 { get; set; }
        public double LatTs { get; set; }
        public double Long0 { get; set; }
        public double LongC { get; set; }
        public string Nadgrids { get; set; }

        public bool RA
        {
            get { return ra; }
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            private set { ra = value; }
        }

        public double? ToMeter { get; set; }
        public string Units { get; set; }
        public bool UtmSouth { get; set; }
        public double X0 { get; set; }
        public double Y0 { get; set; }
        public int Zone { get; set; }

        #endregion

        #region Methods

        public Geometry.IPointD2 ConvertToMeters(Geometry.IPointD2 location, Geometry.IPointD2 offset)
        {
            throw new System.NotImplementedException();
        }

        public IMapProjectionSystem CreateDefaultMapProjection()
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Sets Axis to "enu" only while it is still null, so an axis order already assigned is
        /// kept. An override that skips base.Initialize loses this default.
        /// </summary>
        public virtual void Initialize()
        {
            if (Axis == null)
            {
                Axis = "enu";
            }
        }

        #endregion
    }
}
