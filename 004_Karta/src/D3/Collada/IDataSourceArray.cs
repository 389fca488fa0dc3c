/*
 * A named COLLADA data array that reports its element Count.
 */
namespace Karta.D3.Collada
{
    public interface IDataSourceArray : IColladaObject
    {
        #region Properties

        int Count { get; }

        #endregion
    }
}
