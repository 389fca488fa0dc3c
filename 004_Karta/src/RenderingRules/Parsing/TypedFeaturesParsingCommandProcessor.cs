/*
 * Handles feature declarations nested under a feature-type line inside 'features'. Each line must
 * be at indentation 2 and carry a specification value. It is passed to the inherited
 * ProcessFeatureDeclaration, with featureTypes given to the base constructor.
 */
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules.Parsing {
    public class TypedFeaturesParsingCommandProcessor : FeaturesParsingCommandProcessor {
        public TypedFeaturesParsingCommandProcessor(IRenderingRulesParsingCommandProcessor parentProcessor,
                                                    FeatureTypes featureTypes)
                : base(parentProcessor, featureTypes) {
        }

        #region RenderingRulesParsingCommandProcessorBase members

        /// <summary>
        /// A line at the wrong indentation or with no value records an error, ends parsing and
        /// returns null.
        /// </summary>
        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken,
                                                                       Token valueToken,
                                                                       int indentation) {
            if (!AssertIndentationIsRight(2, indentation, nameToken))
                return null;

            if (!AssertValueIsSpecified(nameToken, valueToken, "Feature '{0}' specification is missing",
                                        nameToken.Value))
                return null;

            // Returning itself keeps this processor current for the sibling declarations at
            // indentation 2.
            ProcessFeatureDeclaration(nameToken, valueToken, indentation);
            return this;
        }

        #endregion

    }
}
