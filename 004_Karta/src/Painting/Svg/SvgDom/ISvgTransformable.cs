/*
 * An SVG element with a list of transformations; rotate, scale and translate helpers add entries.
 */
using System.Collections.Generic;

namespace Karta.Painting.Svg.SvgDom
{
    public interface ISvgTransformable : ISvgLocatable
    {
        IList<ISvgTransformation> Transformations
        {
            get;
        }

        void AddRotate(double angle);

        void AddScale(double sx, double sy);

        void AddTranslate(double tx, double ty);
    }
}
