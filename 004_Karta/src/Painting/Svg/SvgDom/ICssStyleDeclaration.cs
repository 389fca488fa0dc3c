/*
 * A deep-cloneable set of CSS properties kept as name-value strings, with lookups, removal,
 * clearing, enumeration and intersection with another declaration.
 */
using System.Collections.Generic;
using Valtenor.Common;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ICssStyleDeclaration : IDeepCloneable
    {
        bool IsEmpty
        {
            get;
        }

        void Clear();

        string GetProperty(string propertyName);

        bool HasProperty(string propertyName);

        IEnumerable<KeyValuePair<string, string>> EnumerateProperties();

        ICssStyleDeclaration IntersectWith(ICssStyleDeclaration other);

        void RemoveProperty(string propertyName);

        void SetProperty(string propertyName, string propertyValue);

        /// <summary>
        /// These overloads take a number or an SvgLength plus a format string for writing the value
        /// as text, while the first overload takes the value already as a string.
        /// </summary>
        void SetProperty(string propertyName, double propertyValue,
            string valueFormat);
        void SetProperty(string propertyName, SvgLength propertyValue,
            string valueFormat);
    }
}
