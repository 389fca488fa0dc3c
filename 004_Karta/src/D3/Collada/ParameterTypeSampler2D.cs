/*
 * Sampler parameter type that points at the NewParam holding its surface, fixed at construction.
 */
namespace Karta.D3.Collada
{
    public class ParameterTypeSampler2D : IParameterType
    {
        private readonly NewParam surfaceParam;

        public ParameterTypeSampler2D(NewParam surfaceParam)
        {
            this.surfaceParam = surfaceParam;
        }

        public NewParam SurfaceParam
        {
            get { return surfaceParam; }
        }
    }
}
