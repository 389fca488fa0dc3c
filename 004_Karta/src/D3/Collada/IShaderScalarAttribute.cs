namespace Karta.D3.Collada
{
    /// <summary>
    /// A shader attribute given as a single value.
    /// </summary>
    public interface IShaderScalarAttribute
    {
    }
}
