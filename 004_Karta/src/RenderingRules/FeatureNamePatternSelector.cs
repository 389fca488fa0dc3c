using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Valtenor.Common;
using Valtenor.OsmLibrary.Features;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Selects features by their names: a list of name patterns, where '*' stands for any run of
    /// characters and '?' for one character. A feature is selected when any pattern matches its
    /// whole name (case is ignored).
    /// </summary>
    public class FeatureNamePatternSelector : IFeatureSelector
    {
        private readonly string selectorText;
        private readonly List<Regex> patterns = new List<Regex>();

        public FeatureNamePatternSelector(string selectorText, IEnumerable<string> namePatterns)
        {
            this.selectorText = selectorText;
            foreach (string namePattern in namePatterns)
            {
                patterns.Add(new Regex(StringEx.WildcardToRegex(namePattern), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant));
            }
        }

        public bool IsMatch(FeatureReference featureReference)
        {
            // A feature without a name is never selected by name.
            if (featureReference == null || featureReference.Name == null)
            {
                return false;
            }

            foreach (Regex pattern in patterns)
            {
                if (pattern.IsMatch(featureReference.Name))
                {
                    return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            return selectorText;
        }
    }
}
