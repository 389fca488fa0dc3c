using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Karta.MapControlling
{
    /// <summary>
    /// Turns display input into selection and manipulation actions.
    /// </summary>
    public interface IMapDisplayController
    {
        #region Properties

        /// <summary>
        /// Modifier keys held at the most recent input event.
        /// </summary>
        Keys CurrentKeyModifiers { get; }
        IDisplayHighlighter DisplayHighlighter { get; }
        bool IsMapElementSelectedAndHovering { get; }
        TouchScreenEventArgs LastTouchScreenEventData { get; }

        /// <summary>
        /// Returns element that is currently selected by user or null if there is no selected element
        /// </summary>
        ITouchableMapElement SelectedMapElement { get; }

        #endregion

        #region Functions

        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        void RaiseRightMouseClickEvent();

        /// <summary>
        /// Used to set element as selected manually (e.g. from editor lists or other controls)
        /// </summary>
        /// <param name="mapElement"></param>
        void SelectMapElement(ITouchableMapElement mapElement);

        #endregion
    }
}
