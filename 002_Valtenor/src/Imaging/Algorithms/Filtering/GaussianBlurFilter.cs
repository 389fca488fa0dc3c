/*
 * Blurs a bitmap with a tent-shaped kernel whose half-width is the FilterAmount setting.
 * FilterImage locks the source and a new destination of the same size. FilterBitmap splits the
 * rows into frames handed to ParallelWrapper.For, and ProcessRow writes one full destination row
 * from source rows y - amount to y + amount. Each ProcessRow call allocates its own accumulators
 * and writes only its own row, so frames share nothing but the two bitmaps.
 */
namespace Valtenor.Imaging.Algorithms.Filtering {
    using System;
    using System.Drawing;
    using Misc;
    
    public class GaussianBlurFilter : IImageFilter {
        #region IImageFilter Members

        public Bitmap FilterImage( Bitmap bitmap, ImageFilterSettings settings ) {
            UnsafeBitmap source = new UnsafeBitmap( bitmap );
            UnsafeBitmap dest = new UnsafeBitmap(
                bitmap.Width,
                bitmap.Height
                );

            source.LockBitmap();
            dest.LockBitmap();

            FilterBitmap( source, dest, settings );

            dest.UnlockBitmap();
            source.UnlockBitmap();

            return dest.Bitmap;
        }

        #endregion

        private static void FilterBitmap( UnsafeBitmap source, UnsafeBitmap dest, ImageFilterSettings settings ) {
            int amount = settings.FilterAmount;
            int[] w = CreateGaussianBlurRow( amount );
            int wlen = w.Length;

            int width = source.Bitmap.Width;
            int height = source.Bitmap.Height;

            int processorCount = settings.DegreeOfParallelism == -1 ? Environment.ProcessorCount : settings.DegreeOfParallelism;

            // Example: height 100 on 8 processors gives 12 rows per frame and 9 frames, the last
            // covering rows 96 to 99; height 10 gives 1, which is raised to 4, so the frames cover
            // rows 0-3, 4-7 and 8-9.
            int rowsPerFrame = height / processorCount;
            rowsPerFrame = Math.Max( 4, rowsPerFrame );
            int frameCount = ( int )Math.Ceiling( height / ( double )rowsPerFrame );
            ParallelWrapper.For( 0, frameCount, frame => {
                int toY = Math.Min( height, ( frame + 1 ) * rowsPerFrame );
                for( int y = frame * rowsPerFrame; y < toY; y++ ) {
                    ProcessRow( source, dest, width, height, y, w, wlen, amount );
                }
            } );
        }

        /// <summary>
        /// Keeps one entry per kernel column. For column c, wrowlen holds the vertical weights
        /// summed over rows inside the image, and walpharow holds the same weights scaled by alpha.
        /// walpha, wbluerow, wgreenrow and wredrow hold those alpha-scaled weights times alpha and
        /// times each color. The wsum totals then weight each column by w[c].
        /// </summary>
        private static void ProcessRow( UnsafeBitmap source, UnsafeBitmap dest, int width, int height, int y, int[] w, int wlen, int amount ) {
            long[] wrowlen = new long[ wlen ];
            long[] walpharow = new long[ wlen ];
            long[] walpha = new long[ wlen ];
            long[] wbluerow = new long[ wlen ];
            long[] wgreenrow = new long[ wlen ];
            long[] wredrow = new long[ wlen ];

            long wsumlen = 0;
            long wsumalpha = 0;
            long wsumalpharow = 0;
            long wsumbluerow = 0;
            long wsumgreenrow = 0;
            long wsumredrow = 0;

            // Builds the first window, covering columns -amount to amount around x = 0; columns
            // outside the image stay zero and add nothing to the totals.
            for( int dstX = 0; dstX < wlen; dstX++ ) {
                int srcX = dstX - amount;
                wrowlen[ dstX ] = 0;
                walpharow[ dstX ] = 0;
                walpha[ dstX ] = 0;
                wbluerow[ dstX ] = 0;
                wgreenrow[ dstX ] = 0;
                wredrow[ dstX ] = 0;
                if( srcX >= 0 && srcX < width ) {
                    for( int currentRow = 0; currentRow < wlen; currentRow++ ) {
                        int currentY = y + currentRow - amount;
                        if( currentY >= 0 && currentY < height ) {
                            PixelData sample = source.GetPixelData( srcX, currentY );

                            int wcur = w[ currentRow ];
                            wrowlen[ dstX ] += wcur;

                            // a + (a >> 7) maps 0-127 to itself and 128-255 to 129-256, so an
                            // opaque alpha of 255 becomes 256 and the later >> 8 leaves the weight
                            // unchanged.
                            wcur *= sample.Alpha + ( sample.Alpha >> 7 );
                            walpharow[ dstX ] += wcur;
                            wcur >>= 8;
                            walpha[ dstX ] += wcur * sample.Alpha;
                            wbluerow[ dstX ] += wcur * sample.Blue;
                            wgreenrow[ dstX ] += wcur * sample.Green;
                            wredrow[ dstX ] += wcur * sample.Red;
                        }
                    }

                    int wcurrentrow = w[ dstX ];
                    wsumlen += wcurrentrow * wrowlen[ dstX ];
                    wsumalpha += wcurrentrow * walpharow[ dstX ];
                    wsumalpharow += wcurrentrow * walpha[ dstX ];
                    wsumbluerow += wcurrentrow * wbluerow[ dstX ];
                    wsumgreenrow += wcurrentrow * wgreenrow[ dstX ];
                    wsumredrow += wcurrentrow * wredrow[ dstX ];
                }
            }

            // Dividing by 256 undoes the alpha scaling, making wsumalpha the alpha-weighted total
            // weight that the color sums are divided by.
            wsumalpha >>= 8;

            // A window with no pixels inside the image, or with only transparent samples, gives
            // Color.FromArgb(0), which has all four channels at zero.
            if( wsumlen == 0 || wsumalpha == 0 ) {
                dest.SetPixel( 0, y, Color.FromArgb( 0 ) );
            }
            else {
                // The names differ from the contents: blue holds the averaged walpha, green the
                // blue, red the green and alpha the red, so FromArgb receives alpha, red, green
                // and blue in that order. Colors are divided by wsumalpha, so transparent samples
                // add no color.
                int blue = ( int )( wsumalpharow / wsumlen );
                int green = ( int )( wsumbluerow / wsumalpha );
                int red = ( int )( wsumgreenrow / wsumalpha );
                int alpha = ( int )( wsumredrow / wsumalpha );
                dest.SetPixel( 0, y, Color.FromArgb( blue, alpha, red, green ) );
            }

            // Slides the window one column right. The column sums shift left, the totals are
            // rebuilt from the kept wlen - 1 columns with their new weights, and only the new last
            // column, source column x + amount, is read from the bitmap.
            for( int x = 1; x < width; x++ ) {
                for( int i = 0; i < wlen - 1; i++ ) {
                    wrowlen[ i ] = wrowlen[ i + 1 ];
                    walpharow[ i ] = walpharow[ i + 1 ];
                    walpha[ i ] = walpha[ i + 1 ];
                    wbluerow[ i ] = wbluerow[ i + 1 ];
                    wgreenrow[ i ] = wgreenrow[ i + 1 ];
                    wredrow[ i ] = wredrow[ i + 1 ];
                }

                wsumlen = 0;
                wsumalpha = 0;
                wsumalpharow = 0;
                wsumbluerow = 0;
                wsumgreenrow = 0;
                wsumredrow = 0;
                for( int i = 0; i < wlen - 1; i++ ) {
                    long w1 = w[ i ];
                    wsumlen += w1 * wrowlen[ i ];
                    wsumalpha += w1 * walpharow[ i ];
                    wsumalpharow += w1 * walpha[ i ];
                    wsumbluerow += w1 * wbluerow[ i ];
                    wsumgreenrow += w1 * wgreenrow[ i ];
                    wsumredrow += w1 * wredrow[ i ];
                }
                int ii = wlen - 1;
                wrowlen[ ii ] = 0;
                walpharow[ ii ] = 0;
                walpha[ ii ] = 0;
                wbluerow[ ii ] = 0;
                wgreenrow[ ii ] = 0;
                wredrow[ ii ] = 0;
                // For x = 1 with amount 2 the new column is 3; near the right edge it falls
                // outside the image, and the last column stays zero.
                int currentCol = x + ii - amount;
                if( currentCol >= 0 && currentCol < width ) {
                    for( int currentRow = 0; currentRow < wlen; currentRow++ ) {
                        int currentY = y + currentRow - amount;
                        if( currentY >= 0 && currentY < height ) {
                            PixelData sample = source.GetPixelData( currentCol, currentY );

                            int wcur = w[ currentRow ];
                            wrowlen[ ii ] += wcur;

                            wcur *= sample.Alpha + ( sample.Alpha >> 7 );
                            walpharow[ ii ] += wcur;
                            wcur >>= 8;
                            walpha[ ii ] += ( long )wcur * sample.Alpha;
                            wbluerow[ ii ] += ( long )wcur * sample.Blue;
                            wgreenrow[ ii ] += ( long )wcur * sample.Green;
                            wredrow[ ii ] += ( long )wcur * sample.Red;
                        }
                    }
                    int wcurrentrow = w[ ii ];
                    wsumlen += wcurrentrow * wrowlen[ ii ];
                    wsumalpha += wcurrentrow * walpharow[ ii ];
                    wsumalpharow += wcurrentrow * walpha[ ii ];
                    wsumbluerow += wcurrentrow * wbluerow[ ii ];
                    wsumgreenrow += wcurrentrow * wgreenrow[ ii ];
                    wsumredrow += wcurrentrow * wredrow[ ii ];
                }

                wsumalpha >>= 8;

                // Same channel mapping as for x = 0.
                if( wsumlen == 0 || wsumalpha == 0 ) {
                    dest.SetPixel( x, y, Color.FromArgb( 0 ) );
                }
                else {
                    int blue = ( int )( wsumalpharow / wsumlen );
                    int green = ( int )( wsumbluerow / wsumalpha );
                    int red = ( int )( wsumgreenrow / wsumalpha );
                    int alpha = ( int )( wsumredrow / wsumalpha );
                    dest.SetPixel( x, y, Color.FromArgb( blue, alpha, red, green ) );
                }
            }
        }

        /// <summary>
        /// Builds 2 * amount + 1 weights that rise by 16 toward the centre and are mirrored; amount
        /// 2 gives 16, 32, 48, 32, 16, and amount 0 gives just 16.
        /// </summary>
        private static int[] CreateGaussianBlurRow( int amount ) {
            int[] w = new int[ 1 + amount * 2 ];
            for( int i = 0; i <= amount; i++ ) {
                w[ i ] = ( 1 + i ) * 16;
                w[ w.Length - i - 1 ] = w[ i ];
            }
            return w;
        }
    }
}
