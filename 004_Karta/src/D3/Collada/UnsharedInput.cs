/*
 * Pairs a semantic name with the DataSource it reads from; both are set once in the constructor
 * and exposed read-only.
 */
namespace Karta.D3.Collada
{
    public class UnsharedInput
    {
        private string semantic;
        private DataSource source;

        public UnsharedInput(string semantic, DataSource source)
        {
            this.semantic = semantic;
            this.source = source;
        }

        public string Semantic
        {
            get { return semantic; }
        }

        public DataSource Source
        {
            get { return source; }
        }
    }
}
