/*
 * Models a map view as a logical rectangle at X, Y with a width and height, plus a rendering scale
 * that only affects the scaled size. Every change to position or logical size rebuilds the cached
 * viewBounds, which IsVisible tests against. Size changes through the setters, Resize and ResizeBy
 * also raise ViewportResized; moving the view or changing the scale does not.
 */
#define CODE_ANALYSIS

namespace Valtenor.Cartography
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Geometry;

    public class VirtualMapViewport : IMapViewport
    {
        private float x;
        private float y;
        private float logicalHeight = 256;
        private float renderingScale = 1.0f;
        private bool preserveAspectRatio;
        private float logicalWidth = 256;
        /// <summary>
        /// Cached from x, y and the logical size by RecalculateParameters; it must be rebuilt after
        /// each of those changes or IsVisible tests against stale bounds.
        /// </summary>
        private Bounds2 viewBounds;

        /// <summary>
        /// Defaults to a 256 by 256 view at the origin with scale 1.
        /// </summary>
        public VirtualMapViewport()
        {
            RecalculateParameters();
        }
        
        public VirtualMapViewport(float width, float height)
        {
            this.logicalWidth = width;
            this.logicalHeight = height;
            RecalculateParameters();
        }
        
        public VirtualMapViewport(float width, float height, float renderingScale)
        {
            this.logicalWidth = width;
            this.logicalHeight = height;
            this.renderingScale = renderingScale;
            RecalculateParameters();
        }

        public VirtualMapViewport(float x, float y, float width, float height)
        {
            this.logicalWidth = width;
            this.logicalHeight = height;
            this.x = x;
            this.y = y;
            RecalculateParameters();
        }

        public event EventHandler ViewportResized;

        /// <summary>
        /// Width over height; a zero height gives an infinite or NaN value under float arithmetic.
        /// </summary>
        public float AspectRatio
        {
            get
            {
                return logicalWidth / logicalHeight;
            }
        }

        public float LogicalWidth
        {
            get
            {
                return logicalWidth;
            }
            set
            {
                // The ratio is read before the width changes so the height can follow it. Example:
                // 256 by 128 with aspect preservation, width set to 512, gives height 256.
                float aspectRatio = AspectRatio;
                logicalWidth = value;
                if (preserveAspectRatio)
                {
                    logicalHeight = logicalWidth / aspectRatio;
                }
                RecalculateParameters();
                OnViewportResized();
            }
        }

        public float LogicalHeight
        {
            get
            {
                return logicalHeight;
            }
            set
            {
                // Same as the width setter, deriving the width from the old ratio; the ratio is
                // held as double and the product cast back to float.
                double aspectRatio = AspectRatio;
                logicalHeight = value;
                if (preserveAspectRatio)
                {
                    logicalWidth = (float)(logicalHeight * aspectRatio);
                }
                RecalculateParameters();
                OnViewportResized();
            }
        }

        public float RenderingScale
        {
            get
            {
                return renderingScale;
            }
            // The scale does not enter viewBounds, and no resize event is raised.
            set
            {
                renderingScale = value;
                RecalculateParameters();
            }
        }

        public float ScaledHeight
        {
            get
            {
                return logicalHeight * renderingScale;
            }
        }

        /// <summary>
        /// Example: logical width 256 at scale 2 gives 512.
        /// </summary>
        public float ScaledWidth
        {
            get
            {
                return logicalWidth * renderingScale;
            }
        }

        public bool PreserveAspectRatio
        {
            get
            {
                return preserveAspectRatio;
            }
            // Only changes how later width or height assignments behave; the current size stays as
            // it is.
            set
            {
                preserveAspectRatio = value;
            }
        }

        public float X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
                RecalculateParameters();
            }
        }

        public float Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
                RecalculateParameters();
            }
        }

        /// <summary>
        /// Treats the object as the square of side twice the radius around its centre and checks
        /// that square against the cached bounds.
        /// </summary>
        public bool IsVisible(float x, float y, float radius)
        {
            return viewBounds.IntersectsWith(x - radius, y - radius, x + radius, y + radius);
        }

        /// <summary>
        /// Sets both sizes directly without consulting PreserveAspectRatio.
        /// </summary>
        public void Resize(float newWidth, float newHeight)
        {
            logicalWidth = newWidth;
            logicalHeight = newHeight;
            RecalculateParameters();
            OnViewportResized();
        }

        /// <summary>
        /// Scales both sizes by the same factor, so the aspect ratio is kept; 256 by 128 with
        /// factor 0.5 gives 128 by 64.
        /// </summary>
        public void ResizeBy(float resizeFactor)
        {
            logicalWidth *= resizeFactor;
            logicalHeight *= resizeFactor;
            RecalculateParameters();
            OnViewportResized();
        }
        
        private void RecalculateParameters()
        {
            viewBounds = Bounds2.FromXYWH(x, y, logicalWidth, logicalHeight);
        }

        private void OnViewportResized()
        {
            if (ViewportResized != null)
            {
                ViewportResized(this, EventArgs.Empty);
            }
        }
    }
}
