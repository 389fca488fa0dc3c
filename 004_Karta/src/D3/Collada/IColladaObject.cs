/*
 * Common identity of COLLADA objects: an Id and a Name.
 */
namespace Karta.D3.Collada
{
    public interface IColladaObject
    {
        #region Properties

        string Id { get; }

        string Name { get; }

        #endregion
    }
}
