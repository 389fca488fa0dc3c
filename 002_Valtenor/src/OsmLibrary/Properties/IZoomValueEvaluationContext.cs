namespace Valtenor.OsmLibrary.Properties
{
    /// <summary>
    /// What zoom-dependent values are evaluated against: the current zoom and the reference value
    /// percentages are taken of.
    /// </summary>
    public interface IZoomValueEvaluationContext
    {
        /// <summary>
        /// Gets the current zoom level.
        /// </summary>
        double CurrentZoom { get; }

        /// <summary>
        /// Gets the reference value (100 %).
        /// </summary>
        double ReferenceValue { get; }

        /// <summary>
        /// Sets the reference value (100 %).
        /// </summary>
        void SetReferenceValue(double value);
    }
}
