using System;
using System.Collections.Generic;

namespace Karta.RenderingRules
{
    /// <summary>
    /// Parses the feature selector of a <c>target</c> or <c>if</c>/<c>elseif</c> step: feature name
    /// patterns separated by commas, such as <c>motorway, trunk*</c> or <c>*</c>.
    /// </summary>
    public static class FeatureSelectorParser
    {
        /// <summary>
        /// Never fails: empty patterns are skipped, and a selector without any pattern selects no
        /// feature (the callers do not expect errors from here).
        /// </summary>
        public static IFeatureSelector ParseFeatureSelector(string selectorText)
        {
            if (selectorText == null)
            {
                throw new ArgumentNullException("selectorText");
            }

            var namePatterns = new List<string>();
            foreach (string part in selectorText.Split(','))
            {
                string namePattern = part.Trim();
                if (namePattern.Length > 0)
                {
                    namePatterns.Add(namePattern);
                }
            }

            return new FeatureNamePatternSelector(selectorText.Trim(), namePatterns);
        }
    }
}
