/*
 * Base for dockable views: it attaches to a container panel in Build and forwards position, size,
 * activation and closing to that panel. A MoveView call made before Build is stored and replayed
 * once the panel exists. Closing, whether started by CloseView or by the panel's close callback,
 * raises ViewClosed. Disposal follows the Dispose(bool) pattern, with a hook for subclasses.
 */
using System;
using System.Globalization;
using System.Reflection;
using Deska.Texo;
using log4net;

namespace Deska.Mvp
{
    public abstract class DockableViewBase : IDockableView
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private bool disposed;
        private IDockablePanel containerPanel;

        /// <summary>
        /// Geometry held by MoveView while no panel is attached; MoveView always sets all four
        /// together.
        /// </summary>
        private int? viewX;
        private int? viewY;
        private int? viewWidth;
        private int? viewHeight;
        
        public event EventHandler ViewClosed;

        /// <summary>
        /// These getters read the panel directly, so they need Build to have run first.
        /// </summary>
        public int ViewX
        {
            get { return containerPanel.X; }
        }

        public int ViewY
        {
            get { return containerPanel.Y; }
        }

        public int ViewWidth
        {
            get { return containerPanel.Width; }
        }

        public int ViewHeight
        {
            get { return containerPanel.Height; }
        }

        public void MoveView(int x, int y, int width, int height)
        {
            if(log.IsDebugEnabled) log.DebugFormat(CultureInfo.InvariantCulture, "MoveView ({0},{1},{2},{3})", x, y, width, height);
            if (ContainerPanel != null)
            {
                ContainerPanel.Move(x, y, width, height);
            }
            else
            {
                viewX = x;
                viewY = y;
                viewWidth = width;
                viewHeight = height;
            }
        }

        public void Activate()
        {
            ContainerPanel.ActivateView(this);
        }

        public virtual void Build(IDockablePanel container)
        {
            this.containerPanel = container;
            // Registers OnClosed so that a close started from the panel also raises ViewClosed.
            container.WhenClosed(OnClosed);
            // Replays stored geometry, and checking viewX alone is enough because the four are set
            // together. For example, MoveView(10, 20, 300, 200) before Build is stored, and here
            // becomes panel.Move(10, 20, 300, 200), because containerPanel is already set.
            if (viewX.HasValue)
                this.MoveView(viewX.Value, viewY.Value, viewWidth.Value, viewHeight.Value);
        }

        /// <summary>
        /// Closes the view.
        /// </summary>
        public void CloseView()
        {
            ContainerPanel.CloseView(this);
            RaiseViewClosedEvent();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected IDockablePanel ContainerPanel
        {
            get
            {
                return containerPanel;
            }
        }

        protected virtual void OnClosed()
        {
            RaiseViewClosedEvent();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DisposeOfManagedResources();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// Hook run at most once, only from Dispose(true), guarded by the disposed flag.
        /// </summary>
        protected virtual void DisposeOfManagedResources()
        {
        }

        private void RaiseViewClosedEvent()
        {
            if (ViewClosed != null)
            {
                ViewClosed(this, new EventArgs());
            }
        }
    }
}
