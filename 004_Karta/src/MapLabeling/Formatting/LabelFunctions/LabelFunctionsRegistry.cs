/*
 * Fills a case-insensitive dictionary once from the constructor's functions, then answers lookups
 * by name. HasFunction reports whether a name exists, and GetFunction turns a missing name into a
 * label processing exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Karta.MapLabeling.Formatting.LabelFunctions
{
    /// <summary>
    /// Registry of the label functions given at construction (all implementations of
    /// <see cref="ILabelFunction"/> when built by the chest).
    /// </summary>
    public class LabelFunctionsRegistry : ILabelFunctionsRegistry
    {
        public LabelFunctionsRegistry(IEnumerable<ILabelFunction> labelFunctions)
        {
            foreach (ILabelFunction function in labelFunctions)
            {
                // The comparer ignores case, so "Upper" and "upper" count as the same name and the
                // second one throws here instead of being added.
                if (functions.ContainsKey(function.FunctionName))
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Label function '@{0}' is registered twice.", function.FunctionName), "labelFunctions");

                functions.Add(function.FunctionName, function);
            }
        }

        public bool HasFunction(string functionName)
        {
            return functions.ContainsKey(functionName);
        }

        public ILabelFunction GetFunction(string functionName)
        {
            ILabelFunction function;
            // An unknown name throws rather than returning null, so callers get either a function
            // or an exception.
            if (!functions.TryGetValue(functionName, out function))
                throw new LabelDefinitionProcessingException(string.Format(CultureInfo.InvariantCulture, "Unknown label function '@{0}'.", functionName));

            return function;
        }

        #region Private fields

        private readonly Dictionary<string, ILabelFunction> functions = new Dictionary<string, ILabelFunction>(StringComparer.OrdinalIgnoreCase);

        #endregion
    }
}
