namespace Valtenor.OsmLibrary.Properties
{
    /// <summary>
    /// A number that may depend on the zoom level and may be given as a percentage of a reference
    /// value.
    /// </summary>
    public interface INumericZoomableValue
    {
        /// <summary>
        /// Calculates the value for the context's zoom and reference value.
        /// </summary>
        double CalculateValue(IZoomValueEvaluationContext context);
    }
}
