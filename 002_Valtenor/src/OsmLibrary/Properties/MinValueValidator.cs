namespace Valtenor.OsmLibrary.Properties
{
    using System.Globalization;

    /// <summary>
    /// Requires every plain (non-percentage) step of a value to be at least the limit.
    /// </summary>
    public class MinValueValidator : NumericZoomableValueStepValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MinValueValidator"/> class.
        /// </summary>
        /// <param name="limit">The limit.</param>
        public MinValueValidator(double limit)
            : base(false, v => v >= limit, "at least " + limit.ToString(CultureInfo.InvariantCulture))
        {
        }
    }
}
