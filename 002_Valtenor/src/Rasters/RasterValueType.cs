namespace Valtenor.Rasters
{
	/// <summary>
	/// Native type of a raster's cell values.
	/// </summary>
	public enum RasterValueType
	{
		Int16,
		Int32,
		Double,
	}
}
