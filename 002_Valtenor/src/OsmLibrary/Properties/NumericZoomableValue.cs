namespace Valtenor.OsmLibrary.Properties
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// A number that may depend on the zoom level. The text forms are a number ("5"), a percentage of
    /// the reference value ("50%") or zoom steps "zoom:value;zoom:value" ("12:1;18:5%"), whose value
    /// is interpolated linearly between the steps and kept constant outside them.
    /// </summary>
    public class NumericZoomableValue : INumericZoomableValue
    {
        private readonly List<NumericZoomableValueStep> steps = new List<NumericZoomableValueStep>();

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericZoomableValue"/> class with a constant.
        /// </summary>
        public NumericZoomableValue(double value)
        {
            this.steps.Add(new NumericZoomableValueStep(null, value, false));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericZoomableValue"/> class with a constant.
        /// </summary>
        public NumericZoomableValue(int value)
            : this((double)value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericZoomableValue"/> class with steps.
        /// </summary>
        /// <param name="steps">The steps: one without a zoom, or one or more with a zoom.</param>
        public NumericZoomableValue(IEnumerable<NumericZoomableValueStep> steps)
        {
            if (steps == null)
            {
                throw new ArgumentNullException("steps");
            }

            this.steps.AddRange(steps.OrderBy(s => s.Zoom ?? double.MinValue));
            if (this.steps.Count == 0)
            {
                throw new ArgumentException("At least one step is needed.", "steps");
            }

            if (this.steps.Count > 1 && this.steps.Any(s => !s.Zoom.HasValue))
            {
                throw new ArgumentException("Every step of a zoom-dependent value needs a zoom.", "steps");
            }
        }

        /// <summary>
        /// Gets the steps, ordered by zoom.
        /// </summary>
        public IList<NumericZoomableValueStep> Steps
        {
            get { return this.steps; }
        }

        /// <summary>
        /// Creates a constant percentage of the reference value.
        /// </summary>
        public static NumericZoomableValue Percent(int percentage)
        {
            return new NumericZoomableValue(new[] { new NumericZoomableValueStep(null, percentage, true) });
        }

        /// <summary>
        /// Parses the text form (see the class description); numbers use the invariant culture.
        /// </summary>
        /// <exception cref="FormatException">The text is not a valid value.</exception>
        public static NumericZoomableValue Parse(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            string[] parts = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                throw new FormatException("A numeric value is expected.");
            }

            var steps = new List<NumericZoomableValueStep>();
            foreach (string part in parts)
            {
                string[] zoomAndValue = part.Split(':');
                if (zoomAndValue.Length > 2 || (zoomAndValue.Length == 1 && parts.Length > 1))
                {
                    throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid zoom step (zoom:value).", part.Trim()));
                }

                double? zoom = null;
                if (zoomAndValue.Length == 2)
                {
                    zoom = ParseNumber(zoomAndValue[0]);
                }

                string valueText = zoomAndValue[zoomAndValue.Length - 1].Trim();
                bool isPercentage = valueText.EndsWith("%", StringComparison.Ordinal);
                if (isPercentage)
                {
                    valueText = valueText.Substring(0, valueText.Length - 1);
                }

                steps.Add(new NumericZoomableValueStep(zoom, ParseNumber(valueText), isPercentage));
            }

            return new NumericZoomableValue(steps);
        }

        /// <inheritdoc />
        public double CalculateValue(IZoomValueEvaluationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            double referenceValue = context.ReferenceValue;
            if (this.steps.Count == 1)
            {
                return this.steps[0].Calculate(referenceValue);
            }

            double zoom = context.CurrentZoom;
            if (zoom <= this.steps[0].Zoom.Value)
            {
                return this.steps[0].Calculate(referenceValue);
            }

            for (int i = 1; i < this.steps.Count; i++)
            {
                NumericZoomableValueStep upper = this.steps[i];
                if (zoom <= upper.Zoom.Value)
                {
                    NumericZoomableValueStep lower = this.steps[i - 1];
                    double span = upper.Zoom.Value - lower.Zoom.Value;
                    double fraction = span > 0 ? (zoom - lower.Zoom.Value) / span : 1;
                    double lowerValue = lower.Calculate(referenceValue);
                    return lowerValue + ((upper.Calculate(referenceValue) - lowerValue) * fraction);
                }
            }

            return this.steps[this.steps.Count - 1].Calculate(referenceValue);
        }

        public override string ToString()
        {
            return string.Join(";", this.steps);
        }

        private static double ParseNumber(string text)
        {
            double number;
            if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a number.", text.Trim()));
            }

            return number;
        }
    }
}
