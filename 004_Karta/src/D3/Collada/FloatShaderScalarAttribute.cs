/*
 * Immutable single float used for scalar shader attributes such as Shininess or Transparency in
 * PhongShader; the value is kept unchecked.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class FloatShaderScalarAttribute : IShaderScalarAttribute
    {
        private readonly float value;

        public FloatShaderScalarAttribute(float value)
        {
            this.value = value;
        }

        public float Value
        {
            get { return value; }
        }
    }
}
