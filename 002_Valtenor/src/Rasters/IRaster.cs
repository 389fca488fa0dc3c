using System;
using Valtenor.Geometry;

namespace Valtenor.Rasters
{
	/// <summary>
	/// A georeferenced grid of cells. Origin is the centre of cell (0, 0) and cell (x, y) lies at
	/// Origin + (x * CellWidth, y * CellHeight); CellHeight is negative for north-up grids.
	/// </summary>
	public interface IRaster : IDisposable
	{
		int Srid { get; }
		int RasterWidth { get; }
		int RasterHeight { get; }
		RasterValueType RasterValueType { get; }
		IPointD2 Origin { get; }
		double CellWidth { get; }
		double CellHeight { get; }
		BoundingBox RasterBbox { get; }
		/// <summary>
		/// True when the raster holds no data at all.
		/// </summary>
		bool IsEmpty { get; }
		double NoDataValueAsDouble { get; }
		object NoDataValueAsNative { get; }

		/// <summary>
		/// Prepares the cell storage.
		/// </summary>
		void Initialize();
		/// <summary>
		/// Null for a no-data cell.
		/// </summary>
		double? GetCellValueDouble(int x, int y);
		short? GetCellValueInt16(int x, int y);
		int? GetCellValueInt32(int x, int y);
		void SetCellValue(int x, int y, double? value);
		void SetCellValue(int x, int y, short? value);
		void SetCellValue(int x, int y, int? value);
		IPointD2 GetCellCoordinates(int x, int y);
		IPointD2 GetCellCoordinates(double x, double y);
	}
}
