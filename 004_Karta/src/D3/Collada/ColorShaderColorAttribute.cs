/*
 * Immutable RGBA constant used as a shader color attribute, the alternative to
 * TextureShaderColorAttribute.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class ColorShaderColorAttribute : IShaderColorAttribute
    {
        private readonly float r;
        private readonly float g;
        private readonly float b;
        private readonly float a;

        /// <summary>
        /// Components are stored as given with no clamping, so 1.5, negatives or NaN are kept
        /// unchanged.
        /// </summary>
        public ColorShaderColorAttribute(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public float R
        {
            get { return r; }
        }

        public float G
        {
            get { return g; }
        }

        public float B
        {
            get { return b; }
        }

        public float A
        {
            get { return a; }
        }
    }
}
