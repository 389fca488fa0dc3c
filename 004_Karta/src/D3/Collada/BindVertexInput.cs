/*
 * Immutable triple linking a semantic name to an input semantic and a set number, stored by
 * InstanceMaterial in its BindVertexInputs list. Values are taken as given, so null strings and
 * negative sets pass through unchanged.
 */
namespace Karta.D3.Collada
{
    public class BindVertexInput
    {
        private readonly string semantic;
        private readonly string inputSemantic;
        private readonly int inputSet;

        public BindVertexInput(string semantic, string inputSemantic, int inputSet)
        {
            this.semantic = semantic;
            this.inputSemantic = inputSemantic;
            this.inputSet = inputSet;
        }

        public string Semantic
        {
            get { return semantic; }
        }

        public string InputSemantic
        {
            get { return inputSemantic; }
        }

        public int InputSet
        {
            get { return inputSet; }
        }
    }
}
