/*
 * Extension methods for IDisplayHighlighter that draw an axis-aligned rectangle as four selection
 * lines, given either two corner coordinates or integer bounds.
 */
using Valtenor.Geometry;

namespace Karta.MapControlling
{
	public static class DisplayHighlighterExtension
	{
		public static void RegisterSelectionRectangle(this IDisplayHighlighter highlighter, int x1, int y1, int x2, int y2)
		{
			// The edges form a closed loop, each starting where the previous one ended.
			highlighter.RegisterSelectionLine(x1, y1, x2, y1);
			highlighter.RegisterSelectionLine(x2, y1, x2, y2);
			highlighter.RegisterSelectionLine(x2, y2, x1, y2);
			highlighter.RegisterSelectionLine(x1, y2, x1, y1);
		}

		public static void RegisterSelectionRectangle(this IDisplayHighlighter highlighter, Bounds2Int rect)
		{
			RegisterSelectionRectangle(highlighter, rect.MinX, rect.MinY, rect.MaxX, rect.MaxY);
		}
	}
}
