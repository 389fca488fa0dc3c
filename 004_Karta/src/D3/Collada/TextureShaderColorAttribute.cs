/*
 * Color attribute taken from a texture. It names the sampler parameter and a texture-coordinate
 * set, both fixed at construction and stored unchecked.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public class TextureShaderColorAttribute : IShaderColorAttribute
    {
        private readonly NewParam sampler2D;
        private readonly string textCoord;

        public TextureShaderColorAttribute(NewParam sampler2D, string textCoord)
        {
            this.sampler2D = sampler2D;
            this.textCoord = textCoord;
        }

        public NewParam Sampler2D
        {
            get { return sampler2D; }
        }

        public string TextCoord
        {
            get { return textCoord; }
        }
    }
}
