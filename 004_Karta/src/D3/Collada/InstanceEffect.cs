/*
 * References an Effect by Url, read at each call; for an Effect with Id "fx1" the Url is "#fx1".
 */
namespace Karta.D3.Collada
{
    public class InstanceEffect : Instance
    {
        private readonly Effect effect;

        public InstanceEffect(Effect effect)
        {
            this.effect = effect;
        }

        public override string Url
        {
            get { return "#" + effect.Id; }
        }
    }
}
