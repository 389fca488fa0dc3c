namespace Karta.D3.Collada
{
    /// <summary>
    /// The value type of an effect parameter (surface, sampler...).
    /// </summary>
    public interface IParameterType
    {
    }
}
