/*
 * Phong shading parameters held as ten optional attributes, all null until set. Color slots accept
 * any IShaderColorAttribute, such as a constant ColorShaderColorAttribute or a texture-based
 * TextureShaderColorAttribute. Scalar slots accept an IShaderScalarAttribute, such as
 * FloatShaderScalarAttribute.
 */
namespace Karta.D3.Collada
{
    public class PhongShader : IShader
    {
        /// <summary>
        /// A null here means the attribute was never set; the class substitutes no default color or
        /// value.
        /// </summary>
        private IShaderColorAttribute emission;
        private IShaderColorAttribute ambient;
        private IShaderColorAttribute diffuse;
        private IShaderColorAttribute specular;
        /// <summary>
        /// Shininess, reflectivity, transparency and index of refraction are scalars. Nothing here
        /// bounds their values, so a negative shininess, for example, is stored as given.
        /// </summary>
        private IShaderScalarAttribute shininess;
        private IShaderColorAttribute reflective;
        private IShaderScalarAttribute reflectivity;
        /// <summary>
        /// Transparent holds a color while Transparency holds a scalar; the two are set
        /// independently of each other.
        /// </summary>
        private IShaderColorAttribute transparent;
        private IShaderScalarAttribute transparency;
        private IShaderScalarAttribute indexOfRefraction;

        public IShaderColorAttribute Emission
        {
            get { return emission; }
            set { emission = value; }
        }

        public IShaderColorAttribute Ambient
        {
            get { return ambient; }
            set { ambient = value; }
        }

        public IShaderColorAttribute Diffuse
        {
            get { return diffuse; }
            set { diffuse = value; }
        }

        public IShaderColorAttribute Specular
        {
            get { return specular; }
            set { specular = value; }
        }

        public IShaderScalarAttribute Shininess
        {
            get { return shininess; }
            set { shininess = value; }
        }

        public IShaderColorAttribute Reflective
        {
            get { return reflective; }
            set { reflective = value; }
        }

        public IShaderScalarAttribute Reflectivity
        {
            get { return reflectivity; }
            set { reflectivity = value; }
        }

        public IShaderColorAttribute Transparent
        {
            get { return transparent; }
            set { transparent = value; }
        }

        public IShaderScalarAttribute Transparency
        {
            get { return transparency; }
            set { transparency = value; }
        }

        public IShaderScalarAttribute IndexOfRefraction
        {
            get { return indexOfRefraction; }
            set { indexOfRefraction = value; }
        }
    }
}
