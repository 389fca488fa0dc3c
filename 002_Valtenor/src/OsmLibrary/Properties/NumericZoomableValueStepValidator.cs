namespace Valtenor.OsmLibrary.Properties
{
    using System;
    using System.Globalization;
    using Valtenor.Common.Parsing;

    /// <summary>
    /// A validator checking every step of a value (plain numbers or percentages, as chosen) with a
    /// predicate.
    /// </summary>
    public class NumericZoomableValueStepValidator : INumericZoomableValueValidator
    {
        private readonly bool checksPercentages;
        private readonly Func<double, bool> isValid;
        private readonly string requirement;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericZoomableValueStepValidator"/> class.
        /// </summary>
        /// <param name="checksPercentages">If <c>true</c>, percentage steps are checked; otherwise plain ones.</param>
        /// <param name="isValid">The predicate on the step value.</param>
        /// <param name="requirement">The requirement for the error message ("at least 0"...).</param>
        public NumericZoomableValueStepValidator(bool checksPercentages, Func<double, bool> isValid, string requirement)
        {
            this.checksPercentages = checksPercentages;
            this.isValid = isValid;
            this.requirement = requirement;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <returns><c>true</c> if every checked step is valid.</returns>
        /// <exception cref="FormatException">A checked step is not valid.</exception>
        public bool Validate(NumericZoomableValue value, ParsingContext parsingContext)
        {
            foreach (NumericZoomableValueStep step in value.Steps)
            {
                if (step.IsPercentage == this.checksPercentages && !this.isValid(step.Value))
                {
                    // Thrown like the other type handlers' format errors, so the rules parser
                    // reports this one error at the property's value.
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "The value '{0}' should be {1}.", step, this.requirement));
                }
            }

            return true;
        }
    }
}
