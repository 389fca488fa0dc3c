/*
 * Surface parameter type whose kind is set by the constructor but may be changed later. Its init
 * source, such as a SurfaceInitFrom naming an image, starts null.
 */
namespace Karta.D3.Collada
{
    public class ParameterTypeSurface : IParameterType
    {
        private SurfaceType surfaceType;
        private ISurfaceInit surfaceInit;

        public ParameterTypeSurface(SurfaceType surfaceType)
        {
            this.surfaceType = surfaceType;

        }

        public SurfaceType SurfaceType
        {
            get { return surfaceType; }
            set { surfaceType = value; }
        }

        public ISurfaceInit SurfaceInit
        {
            get { return surfaceInit; }
            set { surfaceInit = value; }
        }
    }
}
