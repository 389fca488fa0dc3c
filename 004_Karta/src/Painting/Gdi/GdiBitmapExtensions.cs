/*
 * Writes a GdiBitmap's underlying bitmap to a stream as PNG. It first turns the bitmap into a WPF
 * bitmap, then converts the pixel format, then encodes a single frame. The 8-bit method builds a
 * palette of up to 256 colours from the image itself.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

using Valtenor.Imaging;

namespace Karta.Painting.Gdi
{
	public static class GdiBitmapExtensions
	{
		public static void WriteBitmapAsPng8(this GdiBitmap bitmap, Stream stream)
		{
			BitmapImage bitmapImage = bitmap.Bitmap.ToWpfBitmap();
			FormatConvertedBitmap convertedBitmap = new FormatConvertedBitmap();
			// Source, format and palette must all be set between BeginInit and EndInit, because
			// the converted bitmap takes its settings when EndInit runs.
			convertedBitmap.BeginInit();
			convertedBitmap.Source = bitmapImage;
			convertedBitmap.DestinationFormat = System.Windows.Media.PixelFormats.Indexed8;
			// The palette is generated from the source image with at most 256 entries, so images
			// with more colours are reduced to the closest palette colours.
			convertedBitmap.DestinationPalette = new BitmapPalette(bitmapImage, 256);
			convertedBitmap.EndInit();
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(convertedBitmap));
			encoder.Save(stream);
		}
		
		[Obsolete("Produces even larger bitmaps than 32bit")]
		public static void WriteBitmapAsPng24(this GdiBitmap bitmap, Stream stream)
		{
			BitmapImage bitmapImage = bitmap.Bitmap.ToWpfBitmap();
			FormatConvertedBitmap convertedBitmap = new FormatConvertedBitmap();
			convertedBitmap.BeginInit();
			convertedBitmap.Source = bitmapImage;
			convertedBitmap.DestinationFormat = System.Windows.Media.PixelFormats.Rgb24;
			convertedBitmap.EndInit();
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			// Interlacing is turned off explicitly here, whereas the 8-bit method leaves the
			// encoder's default.
			encoder.Interlace = PngInterlaceOption.Off;
			encoder.Frames.Add(BitmapFrame.Create(convertedBitmap));
			encoder.Save(stream);
		}
	}
}
