/*
 * Initialises a surface from a ColladaImage, fixed at construction; it is assigned as
 * ParameterTypeSurface.SurfaceInit.
 */
namespace Karta.D3.Collada
{
    public class SurfaceInitFrom : ISurfaceInit
    {
        private readonly ColladaImage image;

        public SurfaceInitFrom(ColladaImage image)
        {
            this.image = image;
        }

        public ColladaImage Image
        {
            get { return image; }
        }
    }
}
