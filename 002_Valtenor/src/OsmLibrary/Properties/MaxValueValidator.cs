namespace Valtenor.OsmLibrary.Properties
{
    using System.Globalization;

    /// <summary>
    /// Requires every plain (non-percentage) step of a value to be at most the limit.
    /// </summary>
    public class MaxValueValidator : NumericZoomableValueStepValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxValueValidator"/> class.
        /// </summary>
        /// <param name="limit">The limit.</param>
        public MaxValueValidator(double limit)
            : base(false, v => v <= limit, "at most " + limit.ToString(CultureInfo.InvariantCulture))
        {
        }
    }
}
