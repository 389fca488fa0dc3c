/*
 * A named COLLADA primitive group with its primitive count and material symbol.
 */
namespace Karta.D3.Collada
{
    public interface IGeometricPrimitive
    {
        #region Properties

        string Name { get; }

        int PrimitivesCount { get; }

        string MaterialSymbol { get; }

        #endregion
    }
}
