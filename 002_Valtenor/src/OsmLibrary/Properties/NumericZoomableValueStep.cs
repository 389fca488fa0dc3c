namespace Valtenor.OsmLibrary.Properties
{
    using System.Globalization;

    /// <summary>
    /// One value of a <see cref="NumericZoomableValue"/>: at a zoom level (or for all zooms), a plain
    /// number or a percentage of the reference value.
    /// </summary>
    public class NumericZoomableValueStep
    {
        private readonly double? zoom;
        private readonly double value;
        private readonly bool isPercentage;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericZoomableValueStep"/> class.
        /// </summary>
        /// <param name="zoom">The zoom level, or <c>null</c> for all zooms.</param>
        /// <param name="value">The number (the percentage for a percentage step).</param>
        /// <param name="isPercentage">If <c>true</c>, the value is a percentage of the reference value.</param>
        public NumericZoomableValueStep(double? zoom, double value, bool isPercentage)
        {
            this.zoom = zoom;
            this.value = value;
            this.isPercentage = isPercentage;
        }

        /// <summary>
        /// Gets the zoom level, or <c>null</c> for all zooms.
        /// </summary>
        public double? Zoom
        {
            get { return this.zoom; }
        }

        /// <summary>
        /// Gets the number (the percentage for a percentage step).
        /// </summary>
        public double Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Gets a value indicating whether the value is a percentage of the reference value.
        /// </summary>
        public bool IsPercentage
        {
            get { return this.isPercentage; }
        }

        /// <summary>
        /// Calculates the value for the reference value.
        /// </summary>
        public double Calculate(double referenceValue)
        {
            return this.isPercentage ? this.value * referenceValue / 100.0 : this.value;
        }

        public override string ToString()
        {
            string text = this.value.ToString(CultureInfo.InvariantCulture) + (this.isPercentage ? "%" : string.Empty);
            return this.zoom.HasValue ? this.zoom.Value.ToString(CultureInfo.InvariantCulture) + ":" + text : text;
        }
    }
}
