using System;
using Valtenor.Geometry;

namespace Valtenor.Rasters
{
  /// <summary>
  /// A generic instance of object based raster class. 
  /// </summary>
  public class GenericDoubleRaster : IRaster, IRasterArray
  {
    #region Data members

    private int srid;
    private double[] data;
    private readonly int width;
    private readonly int height;
    private IPointD2 origin;
    private double cellWidth;
    private double cellHeight;
    private double noDataValue;
    private bool disposed;

    #endregion

    #region Construction

    /// <summary>
    /// Prepares the raster for use.
    /// </summary>
    public GenericDoubleRaster(int width, int height, IPointD2 origin, double cellWidth, double cellHeight, double noDataValue)
    {
      this.width = width;
      this.height = height;
      this.origin = origin;
      this.cellWidth = cellWidth;
      this.cellHeight = cellHeight;
      this.noDataValue = noDataValue;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets raster actual SRID.
    /// </summary>
    public int Srid
    {
      get
      {
        return srid;
      }
      set
      {
        srid = value;
      }
    }

    /// <summary>
    /// Gets raster bounding box.
    /// </summary>
    public BoundingBox RasterBbox
    {
      get
      {
        // Origin is the centre of cell (0, 0), so the box starts half a cell before it. For
        // example, origin (10, 20), cells 2 x 2 and a 3 x 4 grid give X from 9, Y from 19 and a
        // size of 6 x 8.
        Bounds2 b = Bounds2.FromXYWH(origin.X - cellWidth / 2, origin.Y - cellHeight / 2, width * cellWidth, height * cellHeight);
        return new BoundingBox(Srid, b);
      }
    }

    /// <summary>
    /// Returns number of raster columns.
    /// </summary>
    public int RasterWidth
    {
      get
      {
        return width;
      }
    }

    /// <summary>
    /// Returns number of raster rows.
    /// </summary>
    public int RasterHeight
    {
      get
      {
        return height;
      }
    }

    /// <summary>
    /// Gets raster value type.
    /// </summary>
    public RasterValueType RasterValueType
    {
      get
      {
        return RasterValueType.Double;
      }
    }

    /// <summary>
    /// Gets or sets raster cell (0, 0) origin.
    /// </summary>
    public IPointD2 Origin
    {
      get
      {
        return origin;
      }
      set
      {
        origin = value;
      }
    }

    /// <summary>
    /// Gets or sets width of individual raster cell.
    /// </summary>
    public double CellWidth
    {
      get
      {
        return cellWidth;
      }
      set
      {
        cellWidth = value;
      }
    }

    /// <summary>
    /// Gets or sets height of individual raster cell.
    /// </summary>
    public double CellHeight
    {
      get
      {
        return cellHeight;
      }
      set
      {
        cellHeight = value;
      }
    }

    /// <summary>
    /// No data value, converted to Double.
    /// </summary>
    public double NoDataValueAsDouble
    {
      get { return this.noDataValue; }
    }

    /// <summary>
    /// No data value, returned using native data type.
    /// </summary>
    public object NoDataValueAsNative
    {
      get { return this.noDataValue; }
    }


    /// <summary>
    /// Gets or sets no-data value.
    /// </summary>
    public double NoDataValue
    {
      get
      {
        return noDataValue;
      }

      set
      {
        // Cells that already hold the old marker are not rewritten, and they afterwards read back
        // as ordinary values.
        noDataValue = value;
      }
    }


    /// <summary>
    /// Identifies that the raster contains no data.
    /// </summary>
    public bool IsEmpty
    {
      get { return data == null; }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Initialize internal structures to represent the raster, etc.
    /// </summary>
    public void Initialize()
    {
      // A new array holds 0.0 in every cell, not the no-data value. Call ClearRasterData
      // afterwards to mark every cell as missing. The product width * height must fit in an int.
      data = new double[width * height];
    }

    public void ClearRasterData()
    {
      // Throws NullReferenceException if Initialize has not been called.
      for (int i = 0; i < data.Length; i++)
      {
        data[i] = noDataValue;
      }
    }

    /// <summary>
    /// This method will calculate geographical coordinates of center of cell (x, y)
    /// </summary>
    /// <returns>A coordinate created using the specified Coordinate System.</returns>
    public IPointD2 GetCellCoordinates(int x, int y)
    {
      // Integer indexes give cell centres, since Origin is the centre of cell (0, 0). For example,
      // x = 2 gives Origin.X + 2 * CellWidth. A negative CellHeight makes Y decrease as the row
      // grows.
      return new PointD2(Origin.X + x * CellWidth, Origin.Y + y * CellHeight);
    }


    /// <summary>
    /// This method will calculate geographical coordinates of subcell in (0, 0) ... (1, 1)
    /// </summary>
    /// <returns>A coordinate created using the specified Coordinate System.</returns>
    public IPointD2 GetCellCoordinates(double x, double y)
    {
      // Fractional indexes step by whole cells from the centre of cell (0, 0). For example, x =
      // 0.5 lies half a cell to the right of that centre.
      return new PointD2(Origin.X + x * CellWidth, Origin.Y + y * CellHeight);
    }

    /// <summary>
    /// Gets value of the cell, as an integer, if value type allows it.
    /// </summary>
    /// <param name="x">Column.</param>
    /// <param name="y">Row.</param>
    /// <returns>Returns null if cell is empty or contains no-data value.</returns>
    public short? GetCellValueInt16(int x, int y)
    {
      // This type always throws for integer reads. Use GetCellValueDouble.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Gets value of the cell, as an integer, if value type allows it.
    /// </summary>
    /// <param name="x">Column.</param>
    /// <param name="y">Row.</param>
    /// <returns>Returns null if cell is empty or contains no-data value.</returns>
    public int? GetCellValueInt32(int x, int y)
    {
      throw new NotSupportedException();
    }

    public double? GetCellValueDouble(int x, int y)
    {
      // Cells are stored row by row. x is not checked against width: x equal to width reaches
      // column 0 of the next row, and only indexes outside the array throw.
      double value = data[y * width + x];
      // The check uses AlmostEquals rather than ==, so values that AlmostEquals matches to the
      // marker also read back as null.
      if (value.AlmostEquals(noDataValue))
      {
        return null;
      }
      else
      {
        return value;
      }
    }


    public void SetCellValue(int x, int y, double? value)
    {
      // Null stores the marker, so the cell reads back as null.
      data[y * width + x] = (value.HasValue) ? value.GetValueOrDefault() : noDataValue;
    }


    public void SetCellValue(int x, int y, short? value)
    {
      data[y * width + x] = (value.HasValue) ? value.GetValueOrDefault() : noDataValue;
    }

    public void SetCellValue(int x, int y, int? value)
    {
      // Every int converts to double exactly.
      data[y * width + x] = (value.HasValue) ? value.GetValueOrDefault() : noDataValue;
    }

    public void SetCellValue(int x, int y, double value)
    {
      // Stored as given, so a value equal to the marker reads back as null.
      data[y * width + x] = value;
    }


    #endregion

    #region IDisposable

    /// <summary>
    /// Implements the Dispose pattern
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Marks the raster as disposed.
    /// </summary>
    /// <param name="disposing">True if releasing managed resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposed)
      {
        // Only the flag changes; the cell array stays allocated.
        disposed = true;
      }
    }
    #endregion
  }
}
