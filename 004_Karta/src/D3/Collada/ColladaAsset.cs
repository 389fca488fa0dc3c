/*
 * Adds an optional, settable Asset to the Id and Name that ColladaObject provides.
 */
namespace Karta.D3.Collada
{
    public abstract class ColladaAsset : ColladaObject, IColladaAsset
    {
        private Asset asset;

        public Asset Asset
        {
            get { return asset; }
            set { asset = value; }
        }
    }
}
