namespace Karta.D3.Collada
{
    /// <summary>
    /// A shader attribute given as a colour or a texture.
    /// </summary>
    public interface IShaderColorAttribute
    {
    }
}
