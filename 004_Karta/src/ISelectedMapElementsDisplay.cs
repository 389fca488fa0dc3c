namespace Karta
{
    /// <summary>
    /// Redraws selection handles.
    /// </summary>
    public interface ISelectedMapElementsDisplay
    {
        /// <summary>
        /// Updates the display of selected map elements (the control handles).
        /// </summary>
        void RefreshSelectionIndicators();
    }
}
