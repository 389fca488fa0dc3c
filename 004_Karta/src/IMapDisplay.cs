/*
 * Declares the on-screen map view, combining the viewport, touch screen input, docking, moving and
 * context menu roles. A MapDisplayController is attached with AssignController, painting raises
 * MapRedraw or MapPaintError, and task-running mode has separate enter and exit calls.
 */
using System;
using Valtenor.Cartography;
using Deska.Mvp;
using Karta.Infrastructure;
using Karta.MapControlling;

namespace Karta
{
	public interface IMapDisplay : IMapViewport, ITouchScreen, IDockableView, IMovableView, IView, IDisposable, IMapContextMenu
	{
		#region Properties

		IDisplayHighlighter DisplayHighlighter { get; }

		#endregion

		#region Events

		event EventHandler MapRedraw;

		event EventHandler<ErrorEventArgs> MapPaintError;

		#endregion

		#region Functions

		void AssignController(MapDisplayController controller);

		void EnterTaskRunningMode();

		void ExitTaskRunningMode();

		bool Focus();

		/// <summary>
		/// Invalidates a rectangle given by origin and size.
		/// </summary>
		void InvalidateViewArea(int x, int y, int width, int height);

		void RefreshDisplay();

		void SetCursor(MapDisplayCursorType mapDisplayCursorType);

		void SetMapPainter(string painterId);

		#endregion
	}

    /// <summary>
    /// Cursor shapes passed to SetCursor; None is the first value, 0.
    /// </summary>
    public enum MapDisplayCursorType
    {
        None,
        Busy,
        DiagonalResizeNESW,
        DiagonalResizeNWSE,
        HelpSelect,
        HorizontalResize,
        LinkSelect,
        Move,
        NormalSelect,
        PrecisionSelect,
        TextSelect,
        Unavailable,
        VerticalResize,
        WorkingInBackground,
    }
}
