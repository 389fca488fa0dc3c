/*
 * Shrinks a bitmap by an integer factor, so that each destination pixel averages the
 * reductionFactor by reductionFactor block of source pixels it covers. DownsampleBitmap locks both
 * bitmaps and spreads destination rows over frames of at least 4 rows, sized by the processor
 * count. ProcessRow splits each block into corner pixels, edge strips and an interior, each
 * weighted by how much of it the block covers. Alpha is the plain block average, and the color
 * channels are averaged with alpha as the weight.
 */
namespace Valtenor.Imaging.Algorithms.Resampling {
    using System;
    using System.Drawing;
    using System.Resources;
    using Valtenor.Imaging;
    using Misc;

    public class SuperSampling : IBitmapResamplingAlgorithm {
        public Bitmap DownsampleBitmap( Bitmap bitmap, int reductionFactor ) {
            UnsafeBitmap source = new UnsafeBitmap( bitmap );
            source.LockBitmap();
            // Floor drops leftover source rows and columns, so 103 by 50 at factor 4 becomes 25 by
            // 12.
            int resizedWidth = ( int )Math.Floor( source.Bitmap.Width / ( double )reductionFactor );
            int resizedHeight = ( int )Math.Floor( source.Bitmap.Height / ( double )reductionFactor );
            UnsafeBitmap dest = new UnsafeBitmap( resizedWidth, resizedHeight );
            dest.LockBitmap();

            int processorCount = Environment.ProcessorCount;

            int rowsPerFrame = resizedHeight / processorCount;
            rowsPerFrame = Math.Max( 4, rowsPerFrame );
            int frameCount = ( int )Math.Ceiling( resizedHeight / ( double )rowsPerFrame );
            ParallelWrapper.For( 0, frameCount, frame => {
                int toY = Math.Min( resizedHeight, ( frame + 1 ) * rowsPerFrame );
                for( int y = frame * rowsPerFrame; y < toY; y++ ) {
                    ProcessRow( source, dest, reductionFactor, resizedWidth, y );
                }
            } );

            dest.UnlockBitmap();
            source.UnlockBitmap();
            return dest.Bitmap;
        }

        private static void ProcessRow( UnsafeBitmap source, UnsafeBitmap dest, int reductionFactor, int resizedWidth, int dstY ) {
            // Because reductionFactor is an int, y0 is a whole number, so v0 is 1 and y1 is the
            // block's first row.
            double y0 = dstY * reductionFactor;
            double y1 = Math.Floor( y0 );
            double v0 = 1 - ( y0 - y1 );
            int y1int = ( int )y1;

            // Subtracting 0.00001 before Floor makes y3 the last row inside the block rather than
            // the first row of the next block, and v1 = y2 - y3 is then 1; for dstY 2 at factor 3,
            // y0 is 6, y2 is 9 and y3 is 8, so the block covers rows 6 to 8.
            double y2 = ( dstY + 1 ) * reductionFactor;
            double y3 = Math.Floor( y2 - 0.00001 );
            double v1 = y2 - y3;
            int y3int = ( int )y3;

            for( int dstX = 0; dstX < resizedWidth; dstX++ ) {
                double x0 = dstX * reductionFactor;
                double x1 = Math.Floor( x0 );
                double u0 = 1 - ( x0 - x1 );
                int x1int = ( int )x1;

                double x2 = ( dstX + 1 ) * reductionFactor;
                double x3 = Math.Floor( x2 - 0.00001 );
                double u1 = x2 - x3;
                int x3int = ( int )x3;

                double alpha = 0;
                double alphaRed = 0;
                double alphaGreen = 0;
                double alphaBlue = 0;

                // edges
                for( int y = y1int + 1; y < y3int; y++ ) { // 0 <-> 1
                    // The four strips skip the corner rows and columns, so each block pixel is
                    // added once when reductionFactor is at least 2; at factor 3, each strip and
                    // the interior hold one pixel each, and the corners add the other four.
                    PixelData sample = source.GetPixelData( x1int, y );
                    double a = sample.Alpha;
                    alpha += a * u0;
                    // Colors are summed as value times weight times alpha, so they can later be
                    // divided by the alpha total.
                    alphaRed += sample.Red * u0 * a;
                    alphaGreen += sample.Green * u0 * a;
                    alphaBlue += sample.Blue * u0 * a;
                }

                for( int y = y1int + 1; y < y3int; y++ ) { // 2 <-> 3
                    PixelData sample = source.GetPixelData( x3int, y );
                    double a = sample.Alpha;
                    alpha += a * u1;
                    alphaRed += sample.Red * u1 * a;
                    alphaGreen += sample.Green * u1 * a;
                    alphaBlue += sample.Blue * u1 * a;
                }

                for( int x = x1int + 1; x < x3int; x++ ) { // 0 <-> 2
                    PixelData sample = source.GetPixelData( x, y1int );
                    double a = sample.Alpha;
                    alpha += a * v0;
                    alphaRed += sample.Red * v0 * a;
                    alphaGreen += sample.Green * v0 * a;
                    alphaBlue += sample.Blue * v0 * a;
                }

                for( int x = x1int + 1; x < x3int; x++ ) { // 1 <-> 3
                    PixelData sample = source.GetPixelData( x, y3int );
                    double a = sample.Alpha;
                    alpha += a * v1;
                    alphaRed += sample.Red * v1 * a;
                    alphaGreen += sample.Green * v1 * a;
                    alphaBlue += sample.Blue * v1 * a;
                }

                // inside
                for( int y = y1int + 1; y < y3int; y++ ) {
                    for( int x = x1int + 1; x < x3int; x++ ) {
                        PixelData sample = source.GetPixelData( x, y );
                        double a = sample.Alpha;
                        alpha += a;
                        alphaRed += sample.Red * a;
                        alphaGreen += sample.Green * a;
                        alphaBlue += sample.Blue * a;
                    }
                }

                // corners
                PixelData cornerPixel = source.GetPixelData( x1int, y1int );
                // Each corner takes the product of its row and column weights, which is 1 for
                // integer factors.
                double cornerAlpha = cornerPixel.Alpha;
                alpha += cornerAlpha * ( v0 * u0 );
                alphaRed += cornerPixel.Red * ( v0 * u0 ) * cornerAlpha;
                alphaGreen += cornerPixel.Green * ( v0 * u0 ) * cornerAlpha;
                alphaBlue += cornerPixel.Blue * ( v0 * u0 ) * cornerAlpha;
                cornerPixel = source.GetPixelData( x3int, y1int );
                cornerAlpha = cornerPixel.Alpha;
                alpha += cornerAlpha * ( v0 * u1 );
                alphaRed += cornerPixel.Red * ( v0 * u1 ) * cornerAlpha;
                alphaGreen += cornerPixel.Green * ( v0 * u1 ) * cornerAlpha;
                alphaBlue += cornerPixel.Blue * ( v0 * u1 ) * cornerAlpha;
                cornerPixel = source.GetPixelData( x1int, y3int );
                cornerAlpha = cornerPixel.Alpha;
                alpha += cornerAlpha * ( v1 * u0 );
                alphaRed += cornerPixel.Red * ( v1 * u0 ) * cornerAlpha;
                alphaGreen += cornerPixel.Green * ( v1 * u0 ) * cornerAlpha;
                alphaBlue += cornerPixel.Blue * ( v1 * u0 ) * cornerAlpha;
                cornerPixel = source.GetPixelData( x3int, y3int );
                cornerAlpha = cornerPixel.Alpha;
                alpha += cornerAlpha * ( v1 * u1 );
                alphaRed += cornerPixel.Red * ( v1 * u1 ) * cornerAlpha;
                alphaGreen += cornerPixel.Green * ( v1 * u1 ) * cornerAlpha;
                alphaBlue += cornerPixel.Blue * ( v1 * u1 ) * cornerAlpha;

                // area is reductionFactor squared (9 at factor 3), so resultAlpha is the mean
                // alpha over the block.
                double area = ( x2 - x0 ) * ( y2 - y0 );
                double resultAlpha = alpha / area;

                double resultBlue;
                double resultGreen;
                double resultRed;
                // A zero total alpha leaves the color at 0 and avoids dividing by zero; otherwise
                // alphaBlue / alpha is the alpha-weighted mean. Example at factor 2: alphas 255,
                // 255, 0 and 0, with red 200 on the opaque pair, give red 200 and alpha 510 / 4 =
                // 127.5.
                if( resultAlpha == 0 ) {
                    resultBlue = 0;
                    resultGreen = 0;
                    resultRed = 0;
                }
                else {
                    resultBlue = alphaBlue / alpha;
                    resultGreen = alphaGreen / alpha;
                    resultRed = alphaRed / alpha;
                }

                // rounding
                resultBlue += 0.5;
                // Adding 0.5 before the int cast rounds halves up for these non-negative values,
                // so 127.5 becomes 128.
                resultGreen += 0.5;
                resultRed += 0.5;
                resultAlpha += 0.5;

                dest.SetPixel( dstX, dstY, Color.FromArgb(
                    ( int )resultAlpha,
                    ( int )resultRed,
                    ( int )resultGreen,
                    ( int )resultBlue
                    ) );
            }
        }
    }
}
