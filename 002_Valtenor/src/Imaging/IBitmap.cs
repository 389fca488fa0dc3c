/*
 * Disposable bitmap contract: size, cloning, pixel get and set as an int or as PixelData, and raw
 * writing to a stream in a named format.
 */
using System;
using System.IO;

namespace Valtenor.Imaging
{
	public interface IBitmap : IDisposable
	{
		int Height { get; }
		int Width { get; }

		IBitmap Clone();
		int GetPixel( int x, int y );
		PixelData GetPixelData( int x, int y );
		void SetPixel( int x, int y, int value );
		void SetPixel( int x, int y, PixelData pixel );
		void WriteRaw( Stream stream, string bitmapFormat );
	}
}
