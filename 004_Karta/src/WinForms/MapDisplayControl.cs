/*
 * Hosts the map as a WinForms control. It forwards WinForms keyboard and mouse input as
 * touch-screen events that carry the map's own button and key data. It paints the map by binding
 * the selected painter to the paint graphics through a matching adapter, then asking the assigned
 * controller to draw. Redraw requests from RefreshDisplay and InvalidateViewArea go through the
 * sync context. Each paint starts a 200 ms timer that background painting stops, so selection
 * handles are drawn only after painting has been quiet for that long. A task-running mode disables
 * input and overlays a centred notice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using Valtenor.Geometry;
using Deska;
using Deska.EventHandling;
using Deska.Infrastructure;
using Deska.Mvp;
using Deska.Texo;
using Karta.Events;
using Karta.Infrastructure;
using Karta.MapControlling;
using Karta.Painting;
using Karta.Painting.Gdi;
using log4net;

namespace Karta.WinForms
{
    public partial class MapDisplayControl : MapViewportControlBase, IMapDisplay
    {
        /// <summary>
        /// The GDI adapter must be in the list before SetMapPainter runs, since choosing a painter
        /// looks up a matching adapter and throws when none fits. The viewport bounds are computed
        /// here because the base class otherwise sets them only on resize.
        /// </summary>
        [SuppressMessage("Microsoft.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges")]
        public MapDisplayControl(IPainterRegistry painterRegistry, ISyncContext syncContext, ITexoFactory texoFactory, Valtenor.Common.FileSystem.IApplicationInfo applicationInfo)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Creating MapDisplayControl");
            }

            this.painterRegistry = painterRegistry;
            this.syncContext = syncContext;
            this.applicationInfo = applicationInfo;

            // The menu comes from the factory, and its opening callback raises
            // TouchScreenContextMenuOpening, whose handlers can cancel the opening through the
            // CancelEventArgs.
            this.contextMenu = texoFactory.CreateContextMenu();
            this.contextMenu.WhenOpeningDo(OnContextMenuOpening);
            this.contextMenu.AssignToControl(this);

            painterAdapters.Add(new MapDisplayControlGdiPainterAdapter());
            SetMapPainter("gdi");

            highlighter = new DisplayHighlighter(this);
            RecalculateParameters();

            // The interval is in milliseconds. The timer is started at the end of each paint and
            // stopped on background paint and on its own tick, so it fires at most once per paint.
            selectionHandlesPaintTimer = new Timer();
            selectionHandlesPaintTimer.Interval = 200;
            selectionHandlesPaintTimer.Tick += SelectionHandlesPaintTimerTick;
        }

        public IDisplayHighlighter DisplayHighlighter
        {
            get { return highlighter; }
        }

        public int ViewX
        {
            get { return Location.X; }
        }

        public int ViewY
        {
            get { return Location.Y; }
        }

        public int ViewWidth
        {
            get { return Width; }
        }

        public int ViewHeight
        {
            get { return Height; }
        }

        public ITexoContextMenu ContextMenuElement
        {
            get { return contextMenu; }
        }

        /// <summary>
        /// Converts the screen-coordinate cursor position into this control's client coordinates.
        /// </summary>
        public MousePosition CurrentMousePosition
        {
            get
            {
                var p = PointToClient(MousePosition);
                return new MousePosition(p.X, p.Y);
            }
        }

        public event EventHandler<CancelEventArgs> TouchScreenContextMenuOpening;
        public event EventHandler<TouchScreenEventArgs> TouchScreenKeyDown;
        public event EventHandler<TouchScreenEventArgs> TouchScreenKeyPress;
        public event EventHandler<TouchScreenEventArgs> TouchScreenKeyUp;
        public event EventHandler MapRedraw;
        public event EventHandler<ErrorEventArgs> MapPaintError;
        public event EventHandler<TouchScreenEventArgs> TouchScreenMouseClick;
        public event EventHandler<TouchScreenEventArgs> TouchScreenMouseDoubleClick;
        public event EventHandler<TouchScreenEventArgs> TouchScreenMouseDown;
        public event EventHandler<TouchScreenEventArgs> TouchScreenMouseMove;
        public event EventHandler<TouchScreenEventArgs> TouchScreenMouseUp;
        public event EventHandler<TouchScreenEventArgs> TouchScreenMouseWheel;
        public event EventHandler ViewClosed;

        public void Activate()
        {
            containerPanel.ActivateView(this);
        }

        public void AssignController(MapDisplayController controller)
        {
            this.controller = controller;
        }

        /// <summary>
        /// Only raises ViewClosed; nothing in this method removes or disposes the control.
        /// </summary>
        public void CloseView()
        {
            if (ViewClosed != null)
            {
                ViewClosed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Disabling the control stops mouse and keyboard input from reaching it. Invalidate forces
        /// a repaint so PaintTaskRunningModeIndicator draws the notice, and ExitTaskRunningMode
        /// repaints without it.
        /// </summary>
        public void EnterTaskRunningMode()
        {
            inTaskRunningMode = true;
            Cursor = Cursors.WaitCursor;
            Enabled = false;
            Invalidate();
        }

        public void ExitTaskRunningMode()
        {
            Enabled = true;
            Cursor = Cursors.Arrow;
            inTaskRunningMode = false;
            Invalidate();
        }

        /// <summary>
        /// The invalidation is posted through the sync context instead of being called directly.
        /// The rectangle is in client coordinates, and only that area is repainted.
        /// </summary>
        public void InvalidateViewArea(int x, int y, int width, int height)
        {
            syncContext.Post(() => Invalidate(new System.Drawing.Rectangle(x, y, width, height)));
        }

        /// <summary>
        /// Lets outside input sources replay keys through the normal handlers, so the matching
        /// TouchScreen events are raised just as for real input.
        /// </summary>
        public void OnTouchScreenKeyDown(KeyEventArgs args)
        {
            OnKeyDown(args);
        }

        public void OnTouchScreenKeyPress(KeyPressEventArgs args)
        {
            OnKeyPress(args);
        }

        public void OnTouchScreenKeyUp(KeyEventArgs args)
        {
            OnKeyUp(args);
        }

        /// <summary>
        /// Translates the incoming position by subtracting the control's location and client offset
        /// before replaying it. For example, e.X 150 with Location.X 100 and ClientRectangle.X 0
        /// gives 50; the button, clicks and delta are kept.
        /// </summary>
        public void OnTouchScreenMouseWheel(MouseEventArgs e)
        {
            int x = e.X - Location.X - ClientRectangle.X;
            int y = e.Y - Location.Y - ClientRectangle.Y;
            MouseEventArgs eOverride = new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);
            OnMouseWheel(eOverride);
        }

        /// <summary>
        /// Forwards to Control.Focus and returns whether the control took focus.
        /// </summary>
        bool IMapDisplay.Focus()
        {
            return Focus();
        }

        /// <summary>
        /// Posts Refresh, which invalidates the whole control and repaints it at once, through the
        /// sync context.
        /// </summary>
        public void RefreshDisplay()
        {
            syncContext.Post(Refresh);
        }

        /// <summary>
        /// MapDisplayCursorType.None throws NotSupportedException, and any value not listed leaves
        /// the cursor unchanged.
        /// </summary>
        public void SetCursor(MapDisplayCursorType mapDisplayCursorType)
        {
            switch (mapDisplayCursorType)
            {
                case MapDisplayCursorType.Busy:
                    Cursor = Cursors.WaitCursor;
                    break;
                case MapDisplayCursorType.DiagonalResizeNESW:
                    Cursor = Cursors.SizeNESW;
                    break;
                case MapDisplayCursorType.DiagonalResizeNWSE:
                    Cursor = Cursors.SizeNWSE;
                    break;
                case MapDisplayCursorType.HelpSelect:
                    Cursor = Cursors.Help;
                    break;
                case MapDisplayCursorType.HorizontalResize:
                    Cursor = Cursors.SizeWE;
                    break;
                case MapDisplayCursorType.LinkSelect:
                    Cursor = Cursors.Hand;
                    break;
                case MapDisplayCursorType.Move:
                    Cursor = Cursors.SizeAll;
                    break;
                case MapDisplayCursorType.None:
                    throw new NotSupportedException();
                case MapDisplayCursorType.NormalSelect:
                    Cursor = Cursors.Arrow;
                    break;
                case MapDisplayCursorType.PrecisionSelect:
                    Cursor = Cursors.Cross;
                    break;
                case MapDisplayCursorType.TextSelect:
                    Cursor = Cursors.IBeam;
                    break;
                case MapDisplayCursorType.Unavailable:
                    Cursor = Cursors.No;
                    break;
                case MapDisplayCursorType.VerticalResize:
                    Cursor = Cursors.SizeNS;
                    break;
                case MapDisplayCursorType.WorkingInBackground:
                    Cursor = Cursors.AppStarting;
                    break;
            }
        }

        /// <summary>
        /// The painter must be set first, because DoubleBuffered follows its
        /// RequiresDoubleBuffering and the adapter choice tests it. If no adapter fits, the throw
        /// comes after the painter field has already been replaced.
        /// </summary>
        public void SetMapPainter(string painterId)
        {
            painter = painterRegistry.GetPainter(painterId);
            DoubleBuffered = painter.RequiresDoubleBuffering;
            UseAppropriatePainterAdapter();
            RefreshDisplay();
        }

        /// <summary>
        /// Only RedrawMap is acted on; other map event types are ignored.
        /// </summary>
        public void HandleEvent(MapEvent message)
        {
            switch (message.EventType)
            {
                case MapEventType.RedrawMap:
                    RefreshDisplay();
                    break;
            }
        }

        /// <summary>
        /// Entering and leaving modal mode on the GUI map to task-running mode here; other event
        /// types are ignored.
        /// </summary>
        public void HandleEvent(GenericGuiEvent message)
        {
            switch (message.EventType)
            {
                case GenericGuiEventType.EnteredModalMode:
                    EnterTaskRunningMode();
                    break;
                case GenericGuiEventType.ExitedModalMode:
                    ExitTaskRunningMode();
                    break;
            }
        }

        /// <summary>
        /// The base class disposes first. Then the painter reference is dropped and the registry,
        /// highlighter and timer are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            painter = null;

            if (painterRegistry != null)
            {
                painterRegistry.Dispose();
            }
            if (highlighter != null)
            {
                highlighter.Dispose();
            }
            selectionHandlesPaintTimer.Dispose();
        }

        /// <summary>
        /// Arrow keys are reported as input keys so that they reach OnKeyDown instead of being used
        /// by WinForms for focus navigation.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Base handling runs first, and touch-screen args are built only when a handler is
        /// attached; the same pattern holds for the other key and mouse overrides.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (TouchScreenKeyDown != null)
            {
                var args = new TouchScreenEventArgs();
                ConvertWinKeysToToTouchScreenKeys(e, args);
                TouchScreenKeyDown(this, args);
            }
        }

        /// <summary>
        /// Only the typed character is passed on; the key code and modifiers stay unset for
        /// key-press events.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (TouchScreenKeyPress != null)
            {
                var args = new TouchScreenEventArgs();
                args.KeyPressedChar = e.KeyChar;
                TouchScreenKeyPress(this, args);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (TouchScreenKeyUp != null)
            {
                var args = new TouchScreenEventArgs();
                ConvertWinKeysToToTouchScreenKeys(e, args);
                TouchScreenKeyUp(this, args);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (TouchScreenMouseClick != null)
            {
                TouchScreenEventArgs args = CreateTouchScreenEventArgsForMouse(e);
                TouchScreenMouseClick(this, args);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (TouchScreenMouseDoubleClick != null)
            {
                TouchScreenEventArgs args = CreateTouchScreenEventArgsForMouse(e);
                TouchScreenMouseDoubleClick(this, args);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (TouchScreenMouseDown != null)
            {
                TouchScreenEventArgs args = CreateTouchScreenEventArgsForMouse(e);
                TouchScreenMouseDown(this, args);
            }
        }

        /// <summary>
        /// Repeated moves at the same position as the last forwarded move are dropped. The
        /// comparison is made, and the last position stored, only while a TouchScreenMouseMove
        /// handler is attached.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (TouchScreenMouseMove != null)
            {
                if (lastMouseMoveEventArgs != null)
                {
                    if (lastMouseMoveEventArgs.X == e.X && lastMouseMoveEventArgs.Y == e.Y)
                    {
                        // a bug in Mono caused this during moving elements on the map
                        // instead of submitting a empty task, just drop the event
                        return;
                    }
                }
                lastMouseMoveEventArgs = e;
                TouchScreenEventArgs args = CreateTouchScreenEventArgsForMouse(e);
                TouchScreenMouseMove(this, args);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (TouchScreenMouseUp != null)
            {
                TouchScreenEventArgs args = CreateTouchScreenEventArgsForMouse(e);
                TouchScreenMouseUp(this, args);
            }
        }

        /// <summary>
        /// Each notch is 120 delta units, and integer division truncates: a delta of 240 gives 2,
        /// -120 gives -1, and a partial 60 gives 0.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (TouchScreenMouseWheel != null)
            {
                var args = new TouchScreenEventArgs
                                 {
                                     MouseWheelNotches = e.Delta/120,
                                     TouchPoint = new MousePosition(e.X, e.Y)
                                 };
                TouchScreenMouseWheel(this, args);
            }
        }

        /// <summary>
        /// The map is painted only when a controller is assigned: the adapter first binds the
        /// painter to this paint's graphics, then the controller draws. A paint failure raises
        /// MapPaintError and is rethrown, so the border, the indicator, MapRedraw and the timer
        /// restart are skipped for that paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (controller != null)
            {
                try
                {
                    currentPainterAdapter.AssignPainterToControl(painter, this, e);
                    controller.PaintMap(painter);
                }
                catch (Exception ex)
                {
                    if (MapPaintError != null)
                    {
                        MapPaintError(this, new ErrorEventArgs(ex));
                    }
                    throw;
                }
            }
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            PaintTaskRunningModeIndicator(e);
            if (MapRedraw != null)
            {
                MapRedraw(this, EventArgs.Empty);
            }
            selectionHandlesPaintTimer.Start();
        }

        /// <summary>
        /// Stopping the timer here cancels a pending selection-handle pass, since a new paint cycle
        /// is starting. The background is erased unless an assigned controller asks to skip it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            selectionHandlesPaintTimer.Stop();
            if (controller == null || controller.ShouldPaintBackground)
            {
                base.OnPaintBackground(e);
            }
        }

        private void OnContextMenuOpening(CancelEventArgs e)
        {
            if (TouchScreenContextMenuOpening != null)
            {
                TouchScreenContextMenuOpening(this, e);
            }
        }

        /// <summary>
        /// Maps the flags one by one. For example, Left|Right gives Left|Right, buttons such as
        /// XButton1 are dropped, and None gives an empty value.
        /// </summary>
        private static Karta.MapControlling.MouseButtons ConvertMouseButtons(System.Windows.Forms.MouseButtons buttons)
        {
            var touchScreenButtons = new Karta.MapControlling.MouseButtons();
            if ((buttons & System.Windows.Forms.MouseButtons.Left) != 0)
            {
                touchScreenButtons |= Karta.MapControlling.MouseButtons.Left;
            }
            if ((buttons & System.Windows.Forms.MouseButtons.Right) != 0)
            {
                touchScreenButtons |= Karta.MapControlling.MouseButtons.Right;
            }
            if ((buttons & System.Windows.Forms.MouseButtons.Middle) != 0)
            {
                touchScreenButtons |= Karta.MapControlling.MouseButtons.Middle;
            }
            return touchScreenButtons;
        }

        /// <summary>
        /// KeyData holds the key combined with its modifiers, while KeyCode and Modifiers hold the
        /// two parts separately.
        /// </summary>
        private static void ConvertWinKeysToToTouchScreenKeys(KeyEventArgs e, TouchScreenEventArgs args)
        {
            args.Keys = e.KeyData;
            args.KeyCode = e.KeyCode;
            args.KeyModifiers = e.Modifiers;
        }

        /// <summary>
        /// Clicks and position are copied as given, so the touch point stays in this control's
        /// client coordinates.
        /// </summary>
        private static TouchScreenEventArgs CreateTouchScreenEventArgsForMouse(MouseEventArgs e)
        {
            return new TouchScreenEventArgs
                       {
                           Buttons = ConvertMouseButtons(e.Button),
                           Clicks = e.Clicks,
                           TouchPoint = new MousePosition(e.X, e.Y)
                       };
        }

        /// <summary>
        /// Draws only in task-running mode with a painter set. With slowComputer true, each quality
        /// choice takes its first branch and compositing uses SourceOver. The painter is then bound
        /// to the graphics, a group with size 20, bold and a 3-wide outline is opened, and the
        /// notice is drawn centred in the client area.
        /// </summary>
        private void PaintTaskRunningModeIndicator(PaintEventArgs e)
        {
            if (inTaskRunningMode && painter != null)
            {
                var graphics = e.Graphics;
                bool slowComputer = true;
                graphics.CompositingMode = slowComputer || applicationInfo.IsMono
                                               ? System.Drawing.Drawing2D.CompositingMode.SourceOver
                                               : System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                graphics.CompositingQuality = slowComputer
                                                  ? System.Drawing.Drawing2D.CompositingQuality.HighQuality
                                                  : System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
                graphics.InterpolationMode = slowComputer
                                                 ? System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic
                                                 : System.Drawing.Drawing2D.InterpolationMode.Low;
                graphics.PixelOffsetMode = slowComputer ? System.Drawing.Drawing2D.PixelOffsetMode.HighQuality : System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                graphics.SmoothingMode = slowComputer ? System.Drawing.Drawing2D.SmoothingMode.HighQuality : System.Drawing.Drawing2D.SmoothingMode.None;
                graphics.TextRenderingHint = slowComputer
                                                 ? System.Drawing.Text.TextRenderingHint.ClearTypeGridFit
                                                 : System.Drawing.Text.TextRenderingHint.SingleBitPerPixel;
                graphics.TextContrast = slowComputer ? 0 : 4;
                currentPainterAdapter.AssignPainterToControl(painter, this, e);
                var fontStyling = new Valtenor.Cartography.PaintStyling();
                fontStyling.Set("font-color", 0);
                fontStyling.Set("font-size", 20.0f);
                fontStyling.Set("font-bold", true);
                fontStyling.Set("font-color", System.Drawing.Color.Red.ToArgb());
                fontStyling.Set("text-outline-color", 0xffffff);
                fontStyling.Set("text-outline-width", 3.0f);
                painter.BeginGroup(null, fontStyling);
                painter.DrawText("RUNNING A TASK... PRESS ESC TO ABORT", ClientSize.Width/2, ClientSize.Height/2, Int32.MaxValue, Alignment.Center, Alignment.Center);
            }
        }

        /// <summary>
        /// Every adapter is tested, and the last one that can handle the painter wins. If none can,
        /// InvalidOperationException is thrown and currentPainterAdapter stays null.
        /// </summary>
        private void UseAppropriatePainterAdapter()
        {
            currentPainterAdapter = null;
            foreach (IMapDisplayControlPainterAdapter painterAdapter in painterAdapters)
            {
                if (painterAdapter.CanHandlePainter(painter))
                {
                    currentPainterAdapter = painterAdapter;
                }
            }
            if (currentPainterAdapter == null)
            {
                throw new InvalidOperationException("Could not find the painter adapter for this painter");
            }
        }

        /// <summary>
        /// Stopping first makes the timer one-shot, so each quiet period after a paint produces one
        /// selection-handle pass.
        /// </summary>
        private void SelectionHandlesPaintTimerTick(object sender, EventArgs e)
        {
            selectionHandlesPaintTimer.Stop();
            if (controller != null)
            {
                controller.PaintSelectionHandles();
            }
        }

        private readonly Deska.Infrastructure.ISyncContext syncContext;
        private readonly Valtenor.Common.FileSystem.IApplicationInfo applicationInfo;
        public const string TabTitle = "Map";
        /// <summary>
        /// Null until AssignController runs. While it is null, painting draws only the background,
        /// border and indicator, and the timer tick does nothing.
        /// </summary>
        private MapDisplayController controller;
        /// <summary>
        /// Chosen by UseAppropriatePainterAdapter for the current painter and used to bind it to
        /// each paint's graphics.
        /// </summary>
        private IMapDisplayControlPainterAdapter currentPainterAdapter;
        private Deska.Texo.IDockablePanel containerPanel;
        private IDisplayHighlighter highlighter;
        private bool inTaskRunningMode;
        /// <summary>
        /// The last forwarded mouse move, kept only to drop repeats at the same position.
        /// </summary>
        private MouseEventArgs lastMouseMoveEventArgs;
        private IPainter painter;
        private readonly IPainterRegistry painterRegistry;
        private readonly List<IMapDisplayControlPainterAdapter> painterAdapters = new List<IMapDisplayControlPainterAdapter>();
        private Timer selectionHandlesPaintTimer;
        private ITexoContextMenu contextMenu;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
