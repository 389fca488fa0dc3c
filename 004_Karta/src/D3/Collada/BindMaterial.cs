/*
 * Wraps one TechniqueCommon, fixed at construction, which lists the material instances bound to a
 * geometry instance.
 */
namespace Karta.D3.Collada
{
    public class BindMaterial
    {
        private readonly TechniqueCommon technique;

        public BindMaterial(TechniqueCommon technique)
        {
            this.technique = technique;
        }

        public TechniqueCommon Technique
        {
            get { return technique; }
        }
    }
}
