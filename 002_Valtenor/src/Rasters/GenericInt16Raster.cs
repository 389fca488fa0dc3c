using System;
using Valtenor.Geometry;

namespace Valtenor.Rasters
{
  /// <summary>
  /// A generic instance of object based raster class. 
  /// </summary>
  public class GenericInt16Raster : IRaster, IRasterArray
  {
    #region Data members

    private int srid;
    private short[] data;
    private readonly int width;
    private readonly int height;
    private IPointD2 origin;
    private double cellWidth;
    private double cellHeight;
    private short noDataValue;
    private bool disposed;

    #endregion

    #region Construction

    /// <summary>
    /// Prepares the raster for use.
    /// </summary>
    public GenericInt16Raster(int width, int height, IPointD2 origin, double cellWidth, double cellHeight, short noDataValue)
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
    /// <exception cref="InvalidOperationException">SRID is 0.</exception>
    public BoundingBox RasterBbox
    {
      get
      {
        // Srid defaults to 0 until it is set, so the box is only available after a SRID is
        // assigned.
        if (Srid == 0)
        {
          throw new InvalidOperationException("SRID is not defined.");
        }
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
        return RasterValueType.Int16;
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
      // The short marker is widened to double.
      get { return this.noDataValue; }
    }

    /// <summary>
    /// No data value, returned using native data type.
    /// </summary>
    public object NoDataValueAsNative
    {
      // The marker is boxed as a short, not a double.
      get { return this.noDataValue; }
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
    /// Gets no-data value.
    /// </summary>
    public short NoDataValue
    {
      get
      {
        return noDataValue;
      }
    }

    /// <summary>
    /// Initialize internal structures to represent the raster, etc.
    /// </summary>
    public void Initialize()
    {
      // A new array holds 0 in every cell. Those cells read back as null only when the no-data
      // value is 0.
      data = new short[width * height];
    }

    /// <summary>
    /// This method will calculate geographical coordinates of center of cell (x, y)
    /// </summary>
    /// <returns>A coordinate created using the specified Coordinate System.</returns>
    public IPointD2 GetCellCoordinates(int x, int y)
    {
      return new PointD2(Origin.X + x * CellWidth, Origin.Y + y * CellHeight);
    }


    /// <summary>
    /// This method will calculate geographical coordinates of subcell in (0, 0) ... (1, 1)
    /// </summary>
    /// <returns>A coordinate created using the specified Coordinate System.</returns>
    public IPointD2 GetCellCoordinates(double x, double y)
    {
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
      // Cells are stored row by row. x is not checked against width: x equal to width reaches
      // column 0 of the next row, and only indexes outside the array throw.
      short value = data[y * width + x];
      if (value == noDataValue)
      {
        return null;
      }
      else
      {
        return value;
      }
    }

    /// <summary>
    /// Gets value of the cell, as an integer, if value type allows it.
    /// </summary>
    /// <param name="x">Column.</param>
    /// <param name="y">Row.</param>
    /// <returns>Returns null if cell is empty or contains no-data value.</returns>
    public int? GetCellValueInt32(int x, int y)
    {
      // The stored short is widened to int before the comparison, so the result matches
      // GetCellValueInt16.
      int value = data[y * width + x];
      if (value == noDataValue)
      {
        return null;
      }
      else
      {
        return value;
      }
    }

    public double? GetCellValueDouble(int x, int y)
    {
      // The value is widened to double and matched with AlmostEquals rather than ==.
      double value = data[y * width + x];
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
      // Only short values can be written. The double and int overloads always throw.
      throw new NotSupportedException();
    }


    public void SetCellValue(int x, int y, short? value)
    {
      // Null stores the marker, so the cell reads back as null.
      data[y * width + x] = (value.HasValue) ? value.GetValueOrDefault() : noDataValue;
    }

    public void SetCellValue(int x, int y, int? value)
    {
      throw new NotSupportedException();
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
