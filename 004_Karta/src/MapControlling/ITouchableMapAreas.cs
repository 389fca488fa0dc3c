using System.Collections.Generic;

namespace Karta.MapControlling
{
    /// <summary>
    /// Registry of screen areas that react to hovering or selection; the finders search only what
    /// was registered since the last Reset.
    /// </summary>
    public interface ITouchableMapAreas
    {
        /// <summary>
        /// Registrers a control area.
        /// </summary>
        /// <param name="controlArea">The control area.</param>
        void RegisterControlArea(
            ITouchableMapElementControlArea controlArea);

        /// <summary>
        /// Finds a control area for a given point and a control area filter.
        /// </summary>
        /// <param name="areaFilter">The area filter.</param>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <returns>
        /// Returns an area that the specified point is inside. If there were
        /// multiple areas at the specified point, the method returns one of
        /// them.
        /// </returns>
        ITouchableMapElementControlArea FindControlAreaForPoint(
            TouchableMapElementControlAreaOptions areaFilter,
            int x, int y);

        /// <summary>
        /// Like FindControlAreaForPoint, but only areas that belong to the given map element are
        /// considered.
        /// </summary>
        ITouchableMapElementControlArea FindControlAreaForElementAndPoint(
            ITouchableMapElement mapElement,
            TouchableMapElementControlAreaOptions areaFilter,
            int x, int y);

        /// <summary>
        /// Lists every area of the element that matches the filter; an empty list means none was
        /// registered for it.
        /// </summary>
        IList<ITouchableMapElementControlArea> FindControlAreasForElement(
            ITouchableMapElement mapElement,
            TouchableMapElementControlAreaOptions areaFilter);

        /// <summary>
        /// Resets the instance
        /// </summary>
        void Reset();
    }
}
