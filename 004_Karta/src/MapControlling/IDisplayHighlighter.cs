using System;
using System.Drawing;
namespace Karta.MapControlling
{
	/// <summary>
	/// This interface represents an object that provides manipulation of highlighting shapes.
	/// </summary>
	public interface IDisplayHighlighter : IDisposable
	{
		/// <summary>
		/// Clears screen entries for the previously drawn highlighting rectangle.
		/// </summary>
		void ClearPreviousHighlightRectangle();

		/// <summary>
		/// Clears screen entries of all previously drawn selection handles.
		/// </summary>
		void ClearSelectionHandles();

		/// <summary>
		/// Clears screen entries of all previously drawn selection lines.
		/// </summary>
		void ClearSelectionLines();

		/// <summary>
		/// Clears screen entries of the previously drawn selection rectangle.
		/// </summary>
		void ClearSelectionRectangle();

		/// <summary>
		/// Draws a column/row highlighting rectangle on the screen.
		/// </summary>
		/// <param name="x">The x coordinate of the upper left corner of the rectangle.</param>
		/// <param name="y">The y coordinate of the upper left corner of the rectangle.</param>
		/// <param name="width">The width of the rectangle.</param>
		/// <param name="height">The height of the rectangle.</param>
		void DrawHighlightRectangle(int x, int y, int width, int height);

		/// <summary>
		/// Draws a select rectangle on the screen.
		/// </summary>
		/// <param name="x1">X coordinate of first corner.</param>
		/// <param name="y1">Y coordinate of first corner.</param>
		/// <param name="x2">X coordinate of second corner.</param>
		/// <param name="y2">Y coordinate of second corner.</param>
		void DrawSelectionRectangle(int x1, int y1, int x2, int y2);

		/// <summary>
		/// Invalidates all associated highlighting and causes it to need to be drawn again.
		/// </summary>
		void InvalidateAllHighlighting();

		/// <summary>
		/// Invalidates existing selection handles so that they need to be redrawn next time.
		/// </summary>
		void InvalidateSelectionHandles();

		/// <summary>
		/// Adds a new selection handle to the selection handles collection.
		/// </summary>
		/// <param name="x">The x coordinate of the handle to be drawn.</param>
		/// <param name="y">The y coordinate of the handle to be drawn.</param>
		/// <param name="size">The square size of the handle.</param>
		void RegisterSelectionHandle(int x, int y, int size);

		/// <summary>
		/// Adds a new selection line with specified end points to the selection lines collection.
		/// </summary>
		/// <param name="x1">X coordinate of first end point.</param>
		/// <param name="y1">Y coordinate of first end point.</param>
		/// <param name="x2">X coordinate of second end point.</param>
		/// <param name="y2">Y coordinate of second end point.</param>
		void RegisterSelectionLine(int x1, int y1, int x2, int y2);

		/// <summary>
		/// Draws all previously registered selection handles onto the screen, unless they are
		/// already visible.
		/// </summary>
		void UpdateSelectionHandles();

		/// <summary>
		/// Draws the handles using the given Graphics.
		/// </summary>
		void UpdateSelectionHandles(Graphics graphics);

		/// <summary>
		/// Redraws all previously registered selection lines onto the screen.  If neccessary
		/// these will be redrawn before.
		/// </summary>
		void UpdateSelectionLines();
	}
}
