namespace Valtenor.SpatialReferencing
{
    /// <summary>
    /// Looks up the known spatial reference systems by their numeric SRID or by their SRS ID
    /// string (such as "EPSG:4326").
    /// </summary>
    public interface ISrsRegistry
    {
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">No system has this SRID.</exception>
        ISpatialReferenceSystem GetSrsBySrid(int srid);
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">No system has this SRS ID.</exception>
        ISpatialReferenceSystem GetSrsBySrsId(string srsId);
    }
}
