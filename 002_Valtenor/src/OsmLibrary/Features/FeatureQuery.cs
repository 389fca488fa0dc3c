namespace Valtenor.OsmLibrary.Features
{
    using System;

    /// <summary>
    /// A request to find the elements of a feature in a data source.
    /// </summary>
    public class FeatureQuery
    {
        private readonly FeatureReference featureReference;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureQuery"/> class.
        /// </summary>
        /// <param name="featureReference">The feature to find.</param>
        public FeatureQuery(FeatureReference featureReference)
        {
            if (featureReference == null)
            {
                throw new ArgumentNullException("featureReference");
            }

            this.featureReference = featureReference;
        }

        /// <summary>
        /// Gets the feature to find.
        /// </summary>
        public FeatureReference FeatureReference
        {
            get { return this.featureReference; }
        }
    }
}
