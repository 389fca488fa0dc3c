using System.Linq;

namespace Karta.Painting
{
    /// <summary>
    /// Bitmap that is only one track wide instead of entire map view.
    /// </summary>
    public class BitmapBand
    {
        /// <summary>
        /// Interleaved pairs, so element 2k is the easting and 2k+1 the northing of the k-th point
        /// along the top edge.
        /// </summary>
        private readonly float[] projectionCoords;
        private readonly float imageX;
        private readonly float imageY;
        private readonly float imageWidth;
        private readonly float imageHeight;

        /// <summary>
        /// The array is stored by reference, so later changes by the caller show through
        /// ProjectionCoords.
        /// </summary>
        public BitmapBand(float[] projectionCoords, float imageX, float imageY, float imageWidth, float imageHeight)
        {
            // No length check is made; callers must pass an even number of values for the pairs to
            // line up.
            this.projectionCoords = projectionCoords;
            this.imageX = imageX;
            this.imageY = imageY;
            this.imageWidth = imageWidth;
            this.imageHeight = imageHeight;
        }

        /// <summary>
        /// Map projection coordinates for the top edge of the bitmap.
        /// 
        /// The coordinates are interleaved and represent the number of projection units from the projection origin (for easting) and from the top projection boundary (for northing).
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public float[] ProjectionCoords
        {
            get { return projectionCoords; }
        }

        /// <summary>
        /// Distance from left edge of the image to Top-left corner of the map view.
        /// </summary>
        public float ImageX
        {
            get { return imageX; }
        }

        /// <summary>
        /// Distance from top edge of the image to Top-left corner of the map view.
        /// </summary>
        public float ImageY
        {
            get { return imageY; }
        }

        /// <summary>
        /// Width of the image.
        /// 
        /// This is the OuterPixelAlignedViewBounds property of the view.
        /// </summary>
        public float ImageWidth
        {
            get { return imageWidth; }
        }

        /// <summary>
        /// Height of the image.
        /// 
        /// This is the OuterPixelAlignedViewBounds property of the view.
        /// </summary>
        public float ImageHeight
        {
            get { return imageHeight; }
        }
    }
}
