using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media.Imaging;
using System.Drawing;

namespace Karta.Painting.Gdi
{
	public static class WpfImagingExtensions
	{
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static BitmapImage ToWpfBitmap(this Bitmap bitmap)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// BMP is used as the in-memory transfer format so the WPF decoder can read it
				// back.
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
				// The stream must be rewound, or the decoder starts reading at the end.
				stream.Position = 0;
				BitmapImage result = new BitmapImage();
				result.BeginInit();
				// According to MSDN, "The default OnDemand cache option retains access to the stream until the image is needed."
				// Force the bitmap to load right now so we can dispose the stream.
				result.CacheOption = BitmapCacheOption.OnLoad;
				result.StreamSource = stream;
				result.EndInit();
				// Freezing makes the image read-only, so it can be used from other threads.
				result.Freeze();
				return result;
			}
		}
		
		public static Bitmap ToWinFormsBitmap(this BitmapSource bitmapSource)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				BmpBitmapEncoder encoder = new BmpBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
				encoder.Save(stream);
				// The copy separates the result from the stream, since GDI+ needs the stream kept
				// open for the life of a bitmap loaded from it.
				using (Bitmap bitmap = new Bitmap(stream))
					return new Bitmap(bitmap);
			}
		}
	}
}
