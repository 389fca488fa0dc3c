/*
 * Every member forwards straight to the wrapped raster, so the view adds no state of its own
 * beyond the reference. Reads, writes and Initialize act on the shared DEM, and other holders of
 * that DEM see any change made through the view. Members can be used only until Dispose runs.
 */
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Algorithms.Hillshading
{
    /// <summary>
    /// Shows a DEM raster both as an IRaster and as an IRasterArray, so the relief generators can
    /// hand it to code taking either. The view does not own the DEM: disposing the view only lets
    /// go of it.
    /// </summary>
    public sealed class DemRasterView : IRaster, IRasterArray
    {
        /// <summary>
        /// Dispose sets this to null, after which any forwarded call throws NullReferenceException.
        /// </summary>
        private IRaster dem;

        public DemRasterView(IRaster dem)
        {
            this.dem = dem;
        }

        public int Srid
        {
            get { return dem.Srid; }
        }

        public int RasterWidth
        {
            get { return dem.RasterWidth; }
        }

        public int RasterHeight
        {
            get { return dem.RasterHeight; }
        }

        public RasterValueType RasterValueType
        {
            get { return dem.RasterValueType; }
        }

        public IPointD2 Origin
        {
            get { return dem.Origin; }
        }

        public double CellWidth
        {
            get { return dem.CellWidth; }
        }

        public double CellHeight
        {
            get { return dem.CellHeight; }
        }

        public BoundingBox RasterBbox
        {
            get { return dem.RasterBbox; }
        }

        public bool IsEmpty
        {
            get { return dem.IsEmpty; }
        }

        public double NoDataValueAsDouble
        {
            get { return dem.NoDataValueAsDouble; }
        }

        public object NoDataValueAsNative
        {
            get { return dem.NoDataValueAsNative; }
        }

        /// <summary>
        /// Initializes the shared DEM itself, not a view-local state.
        /// </summary>
        public void Initialize()
        {
            dem.Initialize();
        }

        /// <summary>
        /// Returns whatever the DEM yields for the cell, with no conversion or bounds check added
        /// here.
        /// </summary>
        public double? GetCellValueDouble(int x, int y)
        {
            return dem.GetCellValueDouble(x, y);
        }

        public short? GetCellValueInt16(int x, int y)
        {
            return dem.GetCellValueInt16(x, y);
        }

        public int? GetCellValueInt32(int x, int y)
        {
            return dem.GetCellValueInt32(x, y);
        }

        /// <summary>
        /// The write lands in the wrapped DEM, so code reading that DEM directly sees the new
        /// value.
        /// </summary>
        public void SetCellValue(int x, int y, double? value)
        {
            dem.SetCellValue(x, y, value);
        }

        public void SetCellValue(int x, int y, short? value)
        {
            dem.SetCellValue(x, y, value);
        }

        public void SetCellValue(int x, int y, int? value)
        {
            dem.SetCellValue(x, y, value);
        }

        public IPointD2 GetCellCoordinates(int x, int y)
        {
            return dem.GetCellCoordinates(x, y);
        }

        /// <summary>
        /// Called with int arguments, C# picks the int overload above; this one is reached only
        /// with double coordinates.
        /// </summary>
        public IPointD2 GetCellCoordinates(double x, double y)
        {
            return dem.GetCellCoordinates(x, y);
        }

        public void Dispose()
        {
            dem = null;
        }
    }
}
