/*
 * Names an effect instance under an Id; the InstanceEffect is fixed once constructed and returned
 * unchanged.
 */
namespace Karta.D3.Collada
{
    public class Material : ColladaAsset
    {
        private readonly InstanceEffect effect;

        public Material(string id, InstanceEffect effect)
        {
            this.Id = id;
            this.effect = effect;
        }

        public InstanceEffect Effect
        {
            get { return effect; }
        }
    }
}
