/*
 * Lets a COLLADA element expose its Asset metadata block.
 */
namespace Karta.D3.Collada
{
    public interface IColladaAsset
    {
        #region Properties

        Asset Asset { get; }

        #endregion
    }
}
