namespace Valtenor.Common.Props.PropertyTypes
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A percentage written as e.g. "50%" (the percent sign may be left out).
    /// </summary>
    public class PercentageValue
    {
        private readonly double percentage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PercentageValue"/> class.
        /// </summary>
        /// <param name="percentage">The percentage (50 for 50%).</param>
        public PercentageValue(double percentage)
        {
            this.percentage = percentage;
        }

        /// <summary>
        /// Gets the percentage (50 for 50%).
        /// </summary>
        public double Percentage
        {
            get { return this.percentage; }
        }

        /// <summary>
        /// Parses a percentage such as "50%" or "12.5".
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns>The percentage.</returns>
        /// <exception cref="FormatException">The text is not a number.</exception>
        public static PercentageValue Parse(string text)
        {
            if (text == null)
            {
                throw new FormatException("Missing percentage value");
            }

            string number = text.Trim();
            if (number.EndsWith("%", StringComparison.Ordinal))
            {
                number = number.Substring(0, number.Length - 1).TrimEnd();
            }

            return new PercentageValue(double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return this.percentage.ToString("R", CultureInfo.InvariantCulture) + "%";
        }
    }
}
