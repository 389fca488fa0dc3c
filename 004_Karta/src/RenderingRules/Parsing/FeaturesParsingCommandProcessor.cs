/*
 * Reads the features section of a rules file at indentation level 1. A line with a value declares
 * a named feature: the value is parsed as a spatial specification, and the feature is added to the
 * ruleset with this processor's feature types. Those types default to points, lines and areas
 * together. A line without a value is a type header such as 'points, lines', which hands later
 * lines to a TypedFeaturesParsingCommandProcessor carrying the combined types. The protected
 * constructor lets a caller fix the types a processor assigns.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valtenor.Common.Parsing;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Parsing;

namespace Karta.RenderingRules.Parsing
{
    public class FeaturesParsingCommandProcessor :
        RenderingRulesParsingCommandProcessorBase
    {
        private readonly FeatureTypes featureTypes;

        public FeaturesParsingCommandProcessor(IRenderingRulesParsingCommandProcessor parentProcessor)
            : this(parentProcessor, FeatureTypes.Point | FeatureTypes.Line | FeatureTypes.Area)
        {
        }

        protected FeaturesParsingCommandProcessor(IRenderingRulesParsingCommandProcessor parentProcessor,
                                                  FeatureTypes featureTypes)
            : base(parentProcessor)
        {
            this.featureTypes = featureTypes;
        }

        public override IRenderingRulesParsingCommandProcessor Process(Token nameToken, Token valueToken,
                                                                       int indentation)
        {
            // this should be on 1st indentation level
            if (!AssertIndentationIsRight(1, indentation, nameToken))
            {
                // Any other indentation level yields null rather than this processor.
                return null;
            }

            // No value marks a type header; with a value the line is a feature declaration and
            // this processor stays current.
            if (valueToken == null)
            {
                return ProcessFeatureTypeDeclaration(nameToken, indentation);
            }
            ProcessFeatureDeclaration(nameToken, valueToken, indentation);
            return this;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "indentation")]
        protected void ProcessFeatureDeclaration(Token nameToken, Token valueToken, int indentation)
        {
            valueToken.TrimStringValue();
            
            string specTxt = ((object)valueToken.Value).ToString();
            // Each declaration gets its own parser and a fresh ParsingContext at the value's text
            // position, so error positions refer to this value alone.
            ISpatialSpecificationParser specificationParser =
                new SpatialSpecificationParserUsingCocoR(ParsingContext.SpatialConditionFunctionsRegistry);
            ParsingContext freshParsingContext = new ParsingContext(valueToken.TextPosition);
            specificationParser.Parse(specTxt, freshParsingContext);

            string suffix = string.Format(CultureInfo.InvariantCulture,
                                          " in specification '{0}'", specTxt.Trim());

            // Errors from the specification parse are copied into the main result with the quoted
            // specification appended; the feature below is added whether or not any were found.
            RegisterExternalParsingErrors(freshParsingContext, suffix);

            FeatureReference featureReference = new FeatureReference();
            featureReference.Name = (string)nameToken.Value;
            featureReference.Specification = specificationParser.Value;
            // The types come from the constructor: all three by default, or the header's set in a
            // typed processor.
            featureReference.FeatureTypes = featureTypes;
            ParsingContext.ParsingResult.ParsedObject.AddFeature(featureReference);
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "indentation")]
        private IRenderingRulesParsingCommandProcessor ProcessFeatureTypeDeclaration(Token nameToken, int indentation)
        {
            // Example: 'areas, lines' splits into 'areas' and ' lines', which trim to the two
            // names and give Area | Line. Entries must match the lowercase names exactly, so an
            // empty entry from a trailing comma counts as unknown.
            string typesTxt = NameLower(nameToken);
            string[] types = typesTxt.Split(',');
            // Starts with no flags; each recognised entry is ORed in, so a repeat such as 'points,
            // points' gives just Point.
            FeatureTypes featureType = 0;

            foreach (var typeTxt in types)
            {
                FeatureTypes type;
                string t = typeTxt.Trim();
                switch (t)
                {
                    case "areas":
                        type = FeatureTypes.Area;
                        break;
                    case "points":
                        type = FeatureTypes.Point;
                        break;
                    case "lines":
                        type = FeatureTypes.Line;
                        break;
                    default:
                        string info = string.Format(CultureInfo.InvariantCulture, "Unknown feature type '{0}'", t);
                        // One unknown entry fails the whole header: the error is recorded, parsing
                        // is marked finished and null is returned.
                        ParsingContext.ParsingResult.AddEvent(ParsingEventSeverity.Error, info, nameToken);
                        ParsingContext.ParsingResult.IsFinished = true;
                        return null;
                }
                featureType |= type;
            }
            return new TypedFeaturesParsingCommandProcessor(this, featureType);
        }
    }
}
