/*
 * A disposable icon backed by a System.Drawing image, exposing the image, its raw bytes, and
 * conversion to bytes in another ImageFormat.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;

namespace Karta.Painting.Gdi
{
    public interface IGdiImageIcon : IIcon, IDisposable
    {
        Image IconImage
        {
            get;
        }

        /// <summary>
        /// Rule CA1819 is suppressed because ImageData returns an array.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        byte[] ImageData
        {
            get;
        }

        byte[] Convert(ImageFormat toFormat);
    }
}
