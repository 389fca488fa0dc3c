namespace Karta.MapControlling
{
    /// <summary>
    /// A hit area on the painted map that reacts to the mouse on behalf of one map element.
    /// </summary>
    public interface ITouchableMapElementControlArea
    {
        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>The options.</value>
        TouchableMapElementControlAreaOptions Options
        {
            // Flags that decide whether the area takes part in hover search, selection search, or
            // both.
            get;
        }

        /// <summary>
        /// Gets the type of the mouse cursor.
        /// </summary>
        /// <value>The type of the mouse cursor.</value>
        MapDisplayCursorType CursorType
        {
            // Cursor shown while the pointer is inside this area.
            get;
        }

        /// <summary>
        /// Gets the map element.
        /// </summary>
        /// <value>The map element.</value>
        ITouchableMapElement MapElement
        {
            // Element this area controls; several areas may share one element.
            get;
        }

        /// <summary>
        /// Beginns the control.
        /// </summary>
        /// <param name="mapDisplayController">The map display controller.</param>
        void BeginControl(IMapDisplayController mapDisplayController);

        /// <summary>
        /// Highlights the map element.
        /// </summary>
        /// <param name="displayHighlighter">The display highlighter.</param>
        void HighlightMapElement(IDisplayHighlighter displayHighlighter);

        /// <summary>
        /// Determines whether the specified point is inside this feature.
        /// </summary>
        /// <param name="x">The point X coordinate.</param>
        /// <param name="y">The point Y coordinate.</param>
        /// <returns>
        /// 	<c>true</c> if the specified point is inside this feature; otherwise, <c>false</c>.
        /// </returns>
        bool IsInside(int x, int y);

        /// <summary>
        /// Processes the control event.
        /// </summary>
        /// <param name="mapControllerEvent">The map controller event.</param>
        /// <returns>True, if the event was processed.</returns>
        bool ProcessControlEvent(MapControllerEvent mapControllerEvent);

        /// <summary>
        /// Registers the selection handle.
        /// </summary>
        /// <param name="displayHighlighter">The display highlighter.</param>
        void RegisterSelectionHandle(
            IDisplayHighlighter displayHighlighter);

        /// <summary>
        /// Unhighlights the map element.
        /// </summary>
        /// <param name="displayHighlighter">The display highlighter.</param>
        void UnhighlightMapElement(IDisplayHighlighter displayHighlighter);
    }
}
