namespace Valtenor.Common.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Named parameters passed from one processing step to the next; each step clones the pipeline it gets
    /// and sets its results on the clone.
    /// </summary>
    public class Pipeline : ICloneable
    {
        private readonly Dictionary<string, object> parameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pipeline"/> class with no parameters.
        /// </summary>
        public Pipeline()
        {
            this.parameters = new Dictionary<string, object>();
        }

        private Pipeline(Dictionary<string, object> parameters)
        {
            this.parameters = new Dictionary<string, object>(parameters);
        }

        /// <summary>
        /// Gets a parameter value.
        /// </summary>
        /// <param name="name">The parameter name.</param>
        /// <returns>The value.</returns>
        public object GetParameter(string name)
        {
            object value;
            if (!this.parameters.TryGetValue(name, out value))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "The pipeline has no parameter '{0}'.", name));
            }

            return value;
        }

        /// <summary>
        /// Sets a parameter value, replacing any earlier one.
        /// </summary>
        /// <param name="name">The parameter name.</param>
        /// <param name="value">The value.</param>
        public void SetParameter(string name, object value)
        {
            this.parameters[name] = value;
        }

        /// <summary>
        /// Makes a copy with the same parameters (the values themselves are shared, not copied).
        /// </summary>
        /// <returns>The copy.</returns>
        public Pipeline Clone()
        {
            return new Pipeline(this.parameters);
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
