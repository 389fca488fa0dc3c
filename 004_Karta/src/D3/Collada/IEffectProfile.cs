/*
 * A COLLADA effect profile: an asset with its own Id string.
 */
namespace Karta.D3.Collada
{
    public interface IEffectProfile : IColladaAsset
    {
        #region Properties

        string Id { get; }

        #endregion
    }
}
