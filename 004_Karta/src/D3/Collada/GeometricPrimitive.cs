/*
 * Base for primitive groups in a mesh. The primitive count is fixed by the derived constructor,
 * while the name, material symbol and shared input list can be set or filled afterwards.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public abstract class GeometricPrimitive : IGeometricPrimitive
    {
        private int primitivesCount;
        private List<SharedInput> inputs = new List<SharedInput>();
        private string name;
        private string materialSymbol;

        /// <summary>
        /// Protected, so only subclasses construct it; the count is stored without any check
        /// against the inputs.
        /// </summary>
        protected GeometricPrimitive(int primitivesCount)
        {
            this.primitivesCount = primitivesCount;
        }

        public int PrimitivesCount
        {
            get { return primitivesCount; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string MaterialSymbol
        {
            get { return materialSymbol; }
            set { materialSymbol = value; }
        }

        public IList<SharedInput> Inputs
        {
            get { return inputs; }
        }
    }
}
