namespace Valtenor.OsmLibrary.Properties
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A percentage, written "50%" or "50".
    /// </summary>
    public class PercentageValue
    {
        private readonly double percentage;

        /// <summary>
        /// Initializes a new instance of the <see cref="PercentageValue"/> class.
        /// </summary>
        public PercentageValue(double percentage)
        {
            this.percentage = percentage;
        }

        /// <summary>
        /// Gets the percentage (50 for "50%").
        /// </summary>
        public double Percentage
        {
            get { return this.percentage; }
        }

        /// <summary>
        /// Parses "50%" or "50" (invariant culture).
        /// </summary>
        /// <exception cref="FormatException">The text is not a percentage.</exception>
        public static PercentageValue Parse(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            string text = value.Trim();
            if (text.EndsWith("%", StringComparison.Ordinal))
            {
                text = text.Substring(0, text.Length - 1).TrimEnd();
            }

            double percentage;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out percentage))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a percentage.", value));
            }

            return new PercentageValue(percentage);
        }

        public override string ToString()
        {
            return this.percentage.ToString(CultureInfo.InvariantCulture) + "%";
        }
    }
}
