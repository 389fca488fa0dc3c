/*
 * One deep-cloneable SVG transform: a name with numeric parameters, written as text with a given
 * decimal format.
 */
using System.Collections.Generic;
using Valtenor.Common;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgTransformation : IDeepCloneable
    {
        string TransformationName
        {
            get;
        }

        IList<double> Parameters
        {
            get;
        }

        string ToString(string decimalValueFormat);
    }
}
