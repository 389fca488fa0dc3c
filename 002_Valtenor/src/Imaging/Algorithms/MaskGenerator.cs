/*
 * Builds a raster mask at 1 / scaleFactor of the bitmap's size. Each mask cell is marked when its
 * 7 by 7 neighbourhood of cells, sampled back in the bitmap, holds any pixel with nonzero alpha.
 * GenerateMaskFromBitmap locks the bitmap, FillMask splits the mask rows into frames of at least 4
 * rows for ParallelWrapper.For, and ProcessRow fills one row.
 */
namespace Valtenor.Imaging.Algorithms {
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Diagnostics.CodeAnalysis;
    using Valtenor.Imaging;
    using Misc;
    using Valtenor.Rasters;
    
    public class MaskGenerator {
        /// <summary>
        /// Neighbourhood radius in mask cells; 3 gives offsets from -3 to 3, a 7 by 7 window.
        /// </summary>
        private const int FrameSizeHalf = 3;

        [ SuppressMessage( "Microsoft.Performance", "CA1822:MarkMembersAsStatic" ) ]
        public IRasterMask GenerateMaskFromBitmap( Bitmap bitmap, float scaleFactor, int degreeOfParallelism ) {
            UnsafeBitmap cb = new UnsafeBitmap( bitmap );
            RasterMask mask = new RasterMask(
                ( int )( bitmap.Width / scaleFactor ),
                ( int )( bitmap.Height / scaleFactor )
                );

            cb.LockBitmap();
            FillMask( cb, mask, scaleFactor, degreeOfParallelism );
            cb.UnlockBitmap();
            return mask;
        }

        private static void FillMask( UnsafeBitmap bitmap, RasterMask mask, float scaleFactor, int degreeOfParallelism ) {
            int processorCount = degreeOfParallelism == -1 ? Environment.ProcessorCount : degreeOfParallelism;

            // Example: a bitmap 1000 pixels high at scale 2.5 gives 400 mask rows; with 8
            // processors that is 50 rows per frame and 8 frames.
            int actualHeight = ( int )( bitmap.Height / scaleFactor );
            int rowsPerFrame = actualHeight / processorCount;
            rowsPerFrame = Math.Max( 4, rowsPerFrame );
            int frameCount = ( int )Math.Ceiling( actualHeight / ( double )rowsPerFrame );
            ParallelWrapper.For( 0, frameCount, frame => {
                int toY = Math.Min( actualHeight, ( frame + 1 ) * rowsPerFrame );
                for( int y = frame * rowsPerFrame; y < toY; y++ ) {
                    ProcessRow( bitmap, mask, y, scaleFactor );
                }
            } );
        }

        private static void ProcessRow( UnsafeBitmap bitmap, RasterMask mask, int y, float scaleFactor ) {
            int actualWidth = ( int )( bitmap.Width / scaleFactor );
            int actualHeight = ( int )( bitmap.Height / scaleFactor );
            for( int x = 0; x < actualWidth; x++ ) {
                bool maskSet = false;
                for( int dy = -FrameSizeHalf; dy <= FrameSizeHalf && !maskSet; dy++ ) {
                    if( y + dy >= 0 && y + dy < actualHeight ) {
                        for( int dx = -FrameSizeHalf; dx <= FrameSizeHalf && !maskSet; dx++ ) {
                            if( x + dx >= 0 && x + dx < actualWidth ) {
                                // Mask coordinates are multiplied back by scaleFactor and
                                // truncated; at scale 2, cell (10, 10) checks bitmap pixels at
                                // even coordinates 14 to 26 on each axis.
                                PixelData srcPixel = bitmap.GetPixelData( ( int )( ( x + dx ) * scaleFactor ), ( int )( ( y + dy ) * scaleFactor ) );
                                if( srcPixel.Alpha != 0 ) {
                                    // The break leaves the dx loop, and the !maskSet condition
                                    // ends the dy loop, so scanning stops at the first visible
                                    // pixel.
                                    maskSet = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if( maskSet ) {
                    mask.SetMask( x, y, true );
                }
            }
        }
    }
}
