/*
 * Material binding list that starts with the one InstanceMaterial given to the constructor; more
 * entries can be appended through Materials.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class TechniqueCommon
    {
        private List<InstanceMaterial> materials = new List<InstanceMaterial>();

        public TechniqueCommon(InstanceMaterial material)
        {
            materials.Add(material);
        }

        public IList<InstanceMaterial> Materials
        {
            get { return materials; }
        }
    }
}
