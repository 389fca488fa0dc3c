namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// An abstraction over the CustomSrtmSource factory.
	/// </summary>
	public interface ICustomSrtmSourceFactory
	{
		CustomSrtmSource CreateCustomSrtm1Source( string sourceId, string rasterDir );
		CustomSrtmSource CreateCustomSrtm3Source( string sourceId, string rasterDir );
	}
}
