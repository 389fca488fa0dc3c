/*
 * Fixed-capacity array of Vertex2 whose logical Count can be lowered by Crop.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3
{
    public class Vertex2Array
    {
        private Vertex2[] vertices;

        private int count;

        public Vertex2Array(int verticesCount)
        {
            count = verticesCount;
            vertices = new Vertex2[verticesCount];
        }

        public int Count
        {
            get { return count; }
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public Vertex2[] Vertices
        {
            get { return vertices; }
        }

        /// <summary>
        /// Only changes Count. The backing array keeps its length, so Vertices still returns every
        /// slot and the indexer still reaches slots past Count.
        /// </summary>
        public void Crop(int newSize)
        {
            count = newSize;
        }

        public Vertex2 this[int index]
        {
            get { return vertices[index]; }
            set { vertices[index] = value; }
        }
    }
}
