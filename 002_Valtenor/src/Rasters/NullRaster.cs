/*
 * Stands in for a raster with no cells: it is 0 by 0 and IsEmpty is true. Cell reads return null
 * and cell writes are silently ignored, so code that loops over the raster or samples it runs
 * without special cases. Any member that needs georeferencing throws NotSupportedException, namely
 * SRID, origin, cell size, bounding box, value type, no-data values and cell coordinates. Disposal
 * only sets a flag, since the class holds no resources.
 */
using System;

namespace Valtenor.Rasters {
    public class NullRaster : IRaster {
        public int RasterWidth {
            get { return 0; }
        }

        public int RasterHeight {
            get { return 0; }
        }

        public void Initialize() {            
        }

        /// <summary>
        /// Returns null for any coordinates, with no range check, because there are no cells to
        /// read.
        /// </summary>
        public short? GetCellValueInt16(int x, int y) {
            return null;
        }

        public int? GetCellValueInt32(int x, int y) {
            return null;
        }

        public double? GetCellValueDouble(int x, int y) {
            return null;
        }

        /// <summary>
        /// All three setters discard the value, so writing to an empty raster cannot fail.
        /// </summary>
        public void SetCellValue(int x, int y, double? value) {
        }

        public void SetCellValue(int x, int y, short? value) {
        }

        public void SetCellValue(int x, int y, int? value) {
        }

        /// <summary>
        /// An empty raster has no spatial reference, so both reading and setting throw rather than
        /// returning a placeholder.
        /// </summary>
        public int Srid {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public Valtenor.Geometry.BoundingBox RasterBbox {
            get { throw new NotSupportedException(); }
        }

        public RasterValueType RasterValueType {
            get { throw new NotSupportedException(); }
        }

        public Valtenor.Geometry.IPointD2 Origin {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public double CellWidth {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }

        public double CellHeight {
            get {
                throw new NotSupportedException();
            }
            set {
                throw new NotSupportedException();
            }
        }

        public double NoDataValueAsDouble {
            get { throw new NotSupportedException(); }
        }

        public object NoDataValueAsNative {
            get { throw new NotSupportedException(); }
        }

        #region IDisposable Members
        private bool disposed;

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// There is nothing to release, so only the flag is set, which keeps repeated Dispose calls
        /// harmless.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!this.disposed) {
                this.disposed = true;
            }
        }


        public bool IsEmpty {
            get { return true; }
        }

        public Valtenor.Geometry.IPointD2 GetCellCoordinates(int x, int y) {
            throw new NotSupportedException();
        }

        public Valtenor.Geometry.IPointD2 GetCellCoordinates(double x, double y) {
            throw new NotSupportedException();
        }

        #endregion
    }
}
