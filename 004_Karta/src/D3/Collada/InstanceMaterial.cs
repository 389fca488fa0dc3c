/*
 * Binds a material symbol to a Material, with vertex-input bindings appended later. Both the
 * symbol and the material are fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class InstanceMaterial : Instance
    {
        private readonly string materialSymbol;
        private readonly Material material;

        private List<BindVertexInput> bindVertexInputs = new List<BindVertexInput>();

        public InstanceMaterial(string materialSymbol, Material material)
        {
            this.materialSymbol = materialSymbol;
            this.material = material;
        }

        public string MaterialSymbol
        {
            get { return materialSymbol; }
        }

        public Material Material
        {
            get { return material; }
        }

        public IList<BindVertexInput> BindVertexInputs
        {
            get { return bindVertexInputs; }
        }

        /// <summary>
        /// Always throws NotSupportedException, so any code reading Url through the Instance base
        /// fails for material instances.
        /// </summary>
        public override string Url
        {
            get { throw new NotSupportedException(); }
        }
    }
}
