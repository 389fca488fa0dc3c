namespace Karta.D3.Collada
{
    /// <summary>
    /// A COLLADA shader of a technique, such as Phong.
    /// </summary>
    public interface IShader
    {
    }
}
