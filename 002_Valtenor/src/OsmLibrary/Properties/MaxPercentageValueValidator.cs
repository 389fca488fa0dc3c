namespace Valtenor.OsmLibrary.Properties
{
    using System.Globalization;
    using Valtenor.Common.Props.PropertyTypes;

    /// <summary>
    /// Requires every percentage step of a value to be at most the limit.
    /// </summary>
    public class MaxPercentageValueValidator : NumericZoomableValueStepValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxPercentageValueValidator"/> class.
        /// </summary>
        /// <param name="limit">The limit.</param>
        public MaxPercentageValueValidator(double limit)
            : base(true, v => v <= limit, "at most " + limit.ToString(CultureInfo.InvariantCulture) + "%")
        {
        }
    }
}
