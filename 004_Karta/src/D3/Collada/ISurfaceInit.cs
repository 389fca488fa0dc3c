namespace Karta.D3.Collada
{
    /// <summary>
    /// How a surface parameter is initialised.
    /// </summary>
    public interface ISurfaceInit
    {
    }
}
