/*
 * Registry of known rendering properties: lookup by name, full-name resolution, listing
 * descriptors, and validating a name-value pair against a parsing context, with a flag for local
 * use.
 */
using System.Collections.Generic;
using Valtenor.Common.Parsing;
using Valtenor.Common.Props;

namespace Karta.RenderingRules
{
    public interface IRenderingPropertiesRegistry
    {
        IProperty GetProperty(string propertyName);

        string GetFullPropertyName(string propertyName);

        bool HasProperty(string propertyName);

        IEnumerable<IPropertyDescriptor> ListRenderingProperties();

        void ValidateProperty(string name, string value, ParsingContext parsingContext, bool usedLocally);
    }
}
