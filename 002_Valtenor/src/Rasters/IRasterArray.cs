namespace Valtenor.Rasters
{
	/// <summary>
	/// Plain cell access to an in-memory raster.
	/// </summary>
	public interface IRasterArray
	{
		int RasterWidth { get; }
		int RasterHeight { get; }

		short? GetCellValueInt16(int x, int y);
		double? GetCellValueDouble(int x, int y);
	}
}
