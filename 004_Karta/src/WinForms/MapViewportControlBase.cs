/*
 * Presents a WinForms control as a map viewport whose origin is 0,0 and whose scale is 1, with
 * logical and scaled sizes both equal to the client size. Visibility checks test against bounds
 * cached from that size. The bounds are rebuilt on each resize before ViewportResized is raised,
 * so handlers see the new bounds.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Valtenor.Cartography;
using Valtenor.Geometry;
using log4net;

namespace Karta.WinForms
{
    public abstract class MapViewportControlBase : UserControl, IMapViewport
    {
        protected MapViewportControlBase()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public float LogicalHeight
        {
            get { return ClientRectangle.Height; }
        }

        public float LogicalWidth
        {
            get { return ClientRectangle.Width; }
        }

        public float RenderingScale
        {
            get { return 1.0f; }
        }

        public float ScaledHeight
        {
            get { return ClientRectangle.Height; }
        }

        public float ScaledWidth
        {
            get { return ClientRectangle.Width; }
        }

        public float X
        {
            get { return 0; }
        }

        public float Y
        {
            get { return 0; }
        }

        /// <summary>
        /// Tests the square around the circle. For example, x 10, y 10 and radius 5 test 5 to 15 on
        /// both axes, so a circle that is partly inside counts as visible.
        /// </summary>
        public bool IsVisible(float x, float y, float radius)
        {
            return viewBounds.IntersectsWith(x - radius, y - radius, x + radius, y + radius);
        }
        
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Map display control was resized to {0}x{1}", Width, Height);
            }
            RecalculateParameters();
            if (ViewportResized != null)
            {
                ViewportResized(this, e);
            }
        }

        /// <summary>
        /// Derived classes call this during construction, since the bounds are otherwise only set
        /// on resize.
        /// </summary>
        protected void RecalculateParameters()
        {
            viewBounds = Bounds2.FromXYWH(0, 0, LogicalWidth, LogicalHeight);
        }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Bounds2 viewBounds;
        public event EventHandler ViewportResized;
    }
}
