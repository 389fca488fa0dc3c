namespace Valtenor.Geometry.ExternalFormats.WellKnown
{
    /// <summary>
    /// Marks well-known data: a value known by an identifier (such as an EPSG code) or given as
    /// well-known text. The implementations are in IWellKnownData.cs.
    /// </summary>
    public interface IWellKnownData
    {
    }
}
