/*
 * Builds an Accessor that describes how to read an IDataSourceArray.
 */
namespace Karta.D3.Collada
{
    public interface IAccessorFactory
    {
        #region Functions

        Accessor CreateAccessor(IDataSourceArray array);

        #endregion
    }
}
