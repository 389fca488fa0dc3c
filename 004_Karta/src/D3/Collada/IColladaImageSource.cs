namespace Karta.D3.Collada
{
    /// <summary>
    /// Where a COLLADA image is loaded from.
    /// </summary>
    public interface IColladaImageSource
    {
    }
}
