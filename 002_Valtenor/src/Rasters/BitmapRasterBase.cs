/*
 * Wraps an IBitmap as a georeferenced raster of Int32 cells, in which each pixel is one cell. The
 * origin marks the center of cell (0,0), and cell sizes step from it to give map coordinates and
 * the bounding box. Extract copies a rectangular block of pixels into a new raster whose origin is
 * shifted to match. The raster owns its bitmap: ReplaceBitmap and Dispose both dispose it. Only
 * Int32 cell access is supported; the other value types and no-data values throw
 * NotSupportedException.
 */
using System;
using System.Drawing;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.Misc;

namespace Valtenor.Rasters {
    public abstract class BitmapRasterBase : IBitmapRaster {
        /// <summary>
        /// Makes Dispose idempotent, so the bitmap is disposed at most once.
        /// </summary>
        private bool disposed;

        public abstract IBitmapRaster Clone();

        #region Properties

        /// <summary>
        /// A value of 0 means undefined, and RasterBbox refuses to compute while it is 0.
        /// </summary>
        public int Srid {
            get { return srid; }
            set { srid = value; }
        }

        public IPointD2 Origin {
            get { return origin; }
            set { origin = value; }
        }

        public double CellWidth {
            get { return cellWidth; }
            set { cellWidth = value; }
        }

        public double CellHeight {
            get { return cellHeight; }
            set { cellHeight = value; }
        }

        /// <summary>
        /// Bitmap rasters have no no-data value, so both no-data accessors throw.
        /// </summary>
        public double NoDataValueAsDouble {
            get { throw new NotSupportedException(); }
        }

        public object NoDataValueAsNative {
            get { throw new NotSupportedException(); }
        }

        public string FileName { get; set; }

        public IBitmap NativeBitmap {
            get { return nativeBitmap; }
        }

        public virtual BoundingBox RasterBbox {
            get {
                if (Srid == 0)
                    throw new InvalidOperationException("SRID is not defined.");
                // The box starts half a cell before the origin because the origin is a cell
                // center: origin (10,20), cells 2x2 and a 3x4 raster give X from 9 with width 6
                // and Y from 19 with height 8.
                Bounds2 bbox = Bounds2.FromXYWH(origin.X - cellWidth / 2, origin.Y - cellHeight / 2, RasterWidth * cellWidth, RasterHeight * cellHeight);
                return new BoundingBox(srid, bbox);
            }
        }

        public int RasterWidth {
            get { return rasterWidth; }
            protected set { rasterWidth = value; }
        }

        public int RasterHeight {
            get { return rasterHeight; }
            protected set { rasterHeight = value; }
        }

        public RasterValueType RasterValueType {
            get { return RasterValueType.Int32; }
        }

        /// <summary>
        /// Always false, unlike NullRaster, which reports true.
        /// </summary>
        public bool IsEmpty {
            get { return false; }
        }

        #endregion
        #region Private Variables

        private int srid;
        /// <summary>
        /// Owned by this raster and disposed with it or when replaced.
        /// </summary>
        private Valtenor.Imaging.IBitmap nativeBitmap;
        private IPointD2 origin;
        private double cellWidth;
        private double cellHeight;
        private int rasterWidth;
        private int rasterHeight;

        #endregion
        #region Construction and Destruction

        protected BitmapRasterBase() {
        }

        /// <summary>
        /// Leaves srid at 0 and origin null, so RasterBbox and the coordinate methods fail until
        /// Srid and Origin are set.
        /// </summary>
        protected BitmapRasterBase(Valtenor.Imaging.IBitmap nativeBitmap) {
            this.nativeBitmap = nativeBitmap;
            this.rasterWidth = nativeBitmap.Width;
            this.rasterHeight = nativeBitmap.Height;
        }

        protected BitmapRasterBase(Valtenor.Imaging.IBitmap nativeBitmap, int srid, IPointD2 origin, double cellWidth, double cellHeight) {
            this.srid = srid;
            this.nativeBitmap = nativeBitmap;
            this.origin = origin;
            this.cellWidth = cellWidth;
            this.cellHeight = cellHeight;
            this.rasterWidth = nativeBitmap.Width;
            this.rasterHeight = nativeBitmap.Height;
        }

        #endregion
        #region Public Methods
        
        public void Initialize() {
        }

        /// <summary>
        /// Precondition: the native bitmap must be a GdiBitmap, or the cast below throws
        /// InvalidCastException.
        /// </summary>
        public IBitmapRaster Extract(int x, int y, int width, int height) {
            // throw exception if extracted band is out of range
            if (x < 0 || x + width > this.RasterWidth || y < 0 || y + height > this.RasterHeight)
                throw new InvalidOperationException("The extract parameters are out of range.");

            UnsafeBitmap ubmpExtract = new UnsafeBitmap(width, height);
            UnsafeBitmap ubmpMain = new UnsafeBitmap(((GdiBitmap) this.nativeBitmap).Bitmap);
            // Both bitmaps are locked before the parallel copy so that pixels can be read and
            // written directly, and they are unlocked before the extract is wrapped.
            ubmpExtract.LockBitmap();
            ubmpMain.LockBitmap();
            // Each row of the block is copied independently, with the source offset by (x, y).
            ParallelWrapper.For(0, height, _y => {
                for (int _x = 0; _x < width; _x++) {
                    PixelData pixel = ubmpMain.GetPixelData(_x + x, _y + y);
                    ubmpExtract.SetPixel(_x, _y, pixel);
                }
            });
            ubmpExtract.UnlockBitmap();
            ubmpMain.UnlockBitmap();

            IBitmap bitmapExtract = new GdiBitmap(ubmpExtract.Bitmap);

            // Shifts the origin by whole cells: x=2, y=3 with 10-unit cells moves it by (20, 30),
            // so the new raster keeps the same map position.
            PointD2 newOrigin = (PointD2)Origin.Add(new PointD2(x * CellWidth, y * CellHeight));
            return new BitmapRaster(bitmapExtract, Srid, newOrigin, CellWidth, CellHeight);
        }

        public IBitmapRaster Extract(BoundingBox bbox) {
            if (bbox.Srid != this.Srid)
                throw new InvalidOperationException("The raster SRID and the SRID of the 'bbox' argument do not match.");
            // Converts the box corners to cell indices on this raster, so the resulting block is
            // clipped to cells rather than to exact map coordinates.
            Point2<int> minCell = RasterUtils.GetCellLocalCoordinates(this, bbox.Bounds.MinPoint);
            Point2<int> maxCell = RasterUtils.GetCellLocalCoordinates(this, bbox.Bounds.MaxPoint);
            Bounds2Int cellBounds = new Bounds2Int(minCell, maxCell);
            // The +1 makes the block include the cells at both corners rather than stopping one
            // short.
            return this.Extract(cellBounds.X, cellBounds.Y, cellBounds.Width + 1, cellBounds.Height + 1);
        }

        public Valtenor.Geometry.IPointD2 GetCellCoordinates(int x, int y) {
            // Cell index 0 maps to the origin itself, so the result is a cell center: origin.X
            // 100, cellWidth 2.5 and x=3 give 107.5.
            return new PointD2(this.origin.X + x * this.cellWidth, this.origin.Y + y * this.cellHeight);
        }

        public Valtenor.Geometry.IPointD2 GetCellCoordinates(double x, double y) {
            // Accepts fractional indices, so 0.5 gives a point halfway between the first two cell
            // centers.
            return new PointD2(this.origin.X + x * this.cellWidth, this.origin.Y + y * this.cellHeight);
        }

        public short? GetCellValueInt16(int x, int y) {
            throw new NotSupportedException();
        }

        public int? GetCellValueInt32(int x, int y) {
            // This is the only supported getter, matching RasterValueType Int32, and the value
            // comes straight from the pixel.
            return nativeBitmap.GetPixel(x, y);
        }

        public double? GetCellValueDouble(int x, int y) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Disposes the old bitmap before taking ownership of the new one, then resizes to its
        /// dimensions. A null argument throws at the Width read.
        /// </summary>
        public void ReplaceBitmap(Valtenor.Imaging.IBitmap newBitmap) {
            if (this.nativeBitmap!=null)
                this.nativeBitmap.Dispose();
            this.nativeBitmap = newBitmap;
            this.rasterWidth = this.nativeBitmap.Width;
            this.rasterHeight = this.nativeBitmap.Height;
        }
        public void SetCellValue(int x, int y, double? value) {
            throw new NotSupportedException();
        }

        public void SetCellValue(int x, int y, short? value) {
            throw new NotSupportedException();
        }

        public void SetCellValue(int x, int y, int? value) {
            // Null cannot be stored because there is no no-data value to represent it.
            if (!value.HasValue) {
                throw new NotSupportedException();
            }

            nativeBitmap.SetPixel(x, y, value.Value);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        #endregion
        #region Protected Methods

        /// <summary>
        /// When disposing is false, the managed bitmap is left alone; either way, later calls do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!this.disposed) {
                if (disposing && nativeBitmap != null)
                    nativeBitmap.Dispose();
                this.disposed = true;
            }
        }
        #endregion
    }
}
