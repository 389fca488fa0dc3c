/*
 * Named parameter holding a sid and a parameter type. ParameterTypeSampler2D and
 * TextureShaderColorAttribute refer to other parameters through NewParam instances.
 */
namespace Karta.D3.Collada
{
    public class NewParam
    {
        private string sid;

        private readonly IParameterType parameterType;

        public NewParam(string sid, IParameterType parameterType)
        {
            this.sid = sid;
            this.parameterType = parameterType;
        }

        public string Sid
        {
            get { return sid; }
        }

        public IParameterType ParameterType
        {
            get { return parameterType; }
        }
    }
}
