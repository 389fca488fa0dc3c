namespace Valtenor.OsmLibrary.Properties
{
    using System.Globalization;
    using Valtenor.Common.Props.PropertyTypes;

    /// <summary>
    /// Requires every percentage step of a value to be at least the limit.
    /// </summary>
    public class MinPercentageValueValidator : NumericZoomableValueStepValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MinPercentageValueValidator"/> class.
        /// </summary>
        /// <param name="limit">The limit.</param>
        public MinPercentageValueValidator(double limit)
            : base(true, v => v >= limit, "at least " + limit.ToString(CultureInfo.InvariantCulture) + "%")
        {
        }
    }
}
