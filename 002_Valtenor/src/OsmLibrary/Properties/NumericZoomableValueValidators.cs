namespace Valtenor.OsmLibrary.Properties
{
    using System.Globalization;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// Common validators of <see cref="NumericZoomableValue"/>s.
    /// </summary>
    public static class NumericZoomableValueValidators
    {
        /// <summary>
        /// Gets a validator requiring every step (plain or percentage) to be greater than 0.
        /// </summary>
        public static INumericZoomableValueValidator Positive
        {
            get { return new AllStepsValidator(v => v > 0, "positive"); }
        }

        /// <summary>
        /// Gets a validator requiring every step (plain or percentage) to be at least 0.
        /// </summary>
        public static INumericZoomableValueValidator Nonnegative
        {
            get { return new AllStepsValidator(v => v >= 0, "non-negative"); }
        }

        /// <summary>
        /// Creates a validator requiring every plain (non-percentage) step to lie between the limits
        /// (inclusive).
        /// </summary>
        public static INumericZoomableValueValidator Range(double minValue, double maxValue)
        {
            return new NumericZoomableValueStepValidator(
                false,
                v => v >= minValue && v <= maxValue,
                string.Format(CultureInfo.InvariantCulture, "between {0} and {1}", minValue, maxValue));
        }

        private class AllStepsValidator : INumericZoomableValueValidator
        {
            private readonly INumericZoomableValueValidator plainStepsValidator;
            private readonly INumericZoomableValueValidator percentageStepsValidator;

            public AllStepsValidator(System.Func<double, bool> isValid, string requirement)
            {
                this.plainStepsValidator = new NumericZoomableValueStepValidator(false, isValid, requirement);
                this.percentageStepsValidator = new NumericZoomableValueStepValidator(true, isValid, requirement);
            }

            public bool Validate(NumericZoomableValue value, ParsingContext parsingContext)
            {
                return this.plainStepsValidator.Validate(value, parsingContext) && this.percentageStepsValidator.Validate(value, parsingContext);
            }
        }
    }
}
