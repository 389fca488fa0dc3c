/*
 * Carries what rendering needs about one feature or feature fragment: the feature, its map data
 * layer, the rendering properties and an imported Python script. All of these are set at
 * construction and exposed read-only. CloneForSubfeature builds the same bundle for a part of the
 * feature.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Data about a feature (or a fragment of a feature) being processed.
    /// </summary>
    public class SymbolData
    {
        private readonly IFeature feature;
        private IMapDataLayer layer;

        private readonly string importedPythonScript;
        private RenderingPropertiesDictionary properties;

        /// <summary>
        /// The layer is required. Feature, properties and script may be null, and a null feature
        /// makes FeatureName return null instead of throwing.
        /// </summary>
        public SymbolData(IFeature feature, IMapDataLayer layer, RenderingPropertiesDictionary properties, string importedPythonScript)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(@"layer");
            }

            this.feature = feature;
            this.layer = layer;
            this.properties = properties;
            this.importedPythonScript = importedPythonScript;
        }

        public IFeature Feature
        {
            get
            {
                return feature;
            }
        }

        public string FeatureName
        {
            get
            {
                if (feature == null)
                {
                    return null;
                }
                
                return feature.Name;
            }
        }

        public IMapDataLayer Layer
        {
            get
            {
                return layer;
            }
        }

        public RenderingPropertiesDictionary RenderingProperties
        {
            get
            {
                return properties;
            }
        }

        public string ImportedPythonScript
        {
            get
            {
                return importedPythonScript;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "subfeature")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Subfeature")]
        public SymbolData CloneForSubfeature(IFeature subfeature)
        {
            // Only the feature changes. Layer, properties and script are passed on unchanged, and
            // the constructor checks the layer again.
            return new SymbolData(subfeature, layer, properties, importedPythonScript);
        }
    }
}
