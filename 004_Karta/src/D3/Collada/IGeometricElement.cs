namespace Karta.D3.Collada
{
    /// <summary>
    /// The geometric content of a COLLADA geometry, such as a mesh.
    /// </summary>
    public interface IGeometricElement
    {
    }
}
