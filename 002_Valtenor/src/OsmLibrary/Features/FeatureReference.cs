namespace Valtenor.OsmLibrary.Features
{
    using System.Globalization;
    using Valtenor.OsmLibrary.Specifications;

    /// <summary>
    /// A feature declared in rendering rules: name, element kinds and the specification selecting
    /// its elements.
    /// </summary>
    public class FeatureReference : IFeatureReference
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureReference"/> class.
        /// </summary>
        public FeatureReference()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureReference"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="featureTypes">The element kinds.</param>
        /// <param name="specification">The specification; may be <c>null</c>.</param>
        public FeatureReference(string name, FeatureTypes featureTypes, ISpatialSpecification specification)
        {
            this.Name = name;
            this.FeatureTypes = featureTypes;
            this.Specification = specification;
        }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public FeatureTypes FeatureTypes { get; set; }

        /// <summary>
        /// Gets or sets the specification.
        /// </summary>
        public ISpatialSpecification Specification { get; set; }

        /// <summary>
        /// Gets a value indicating whether the feature is made of more than one kind of element.
        /// </summary>
        public bool IsOfMixedType
        {
            get
            {
                int types = (int)this.FeatureTypes;
                return (types & (types - 1)) != 0;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}): {2}", this.Name, this.FeatureTypes, this.Specification);
        }
    }
}
