/*
 * Records a bitmap with a target rectangle. When painted, it passes the bitmap and the rectangle
 * unchanged to the painter's DrawBitmap.
 */
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Karta.Painting.DocPainting.Commands
{
	public class BitmapCommand : IMapPaintDocCommand
	{
		/// <summary>
		/// Only the reference is kept, so changes made to this bitmap object before painting show
		/// in the output.
		/// </summary>
		private readonly IBitmapRaster bitmap;
		private readonly float x;
		private readonly float y;
		private readonly float width;
		private readonly float height;
		
		public BitmapCommand(IBitmapRaster bitmap, float x, float y, float width, float height)
		{
			this.bitmap = bitmap;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		
		public IBitmapRaster Bitmap
		{
			get { return bitmap; }
		}

		public float X
		{
			get { return x; }
		}

		public float Y
		{
			get { return y; }
		}

		public float Width
		{
			get { return width; }
		}

		public float Height
		{
			get { return height; }
		}
		
		public void Paint(IPainter painter, MapPaintDocument ownerDocument)
		{
			painter.DrawBitmap(bitmap, x, y, width, height);
		}
	}
}
