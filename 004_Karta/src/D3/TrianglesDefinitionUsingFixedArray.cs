/*
 * Flat index buffer for a known number of triangles, three vertex indices each, filled through
 * AddTriangle.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3
{
    public class TrianglesDefinitionUsingFixedArray : ITrianglesDefinition
    {
        private readonly int trianglesCount;

        private int[] indexArray;
        private int indicesCount;

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "trianglesCount*3")]
        public TrianglesDefinitionUsingFixedArray(int trianglesCount)
        {
            this.trianglesCount = trianglesCount;
            // Three slots per triangle, so 4 triangles give 12 slots.
            this.indicesCount = trianglesCount * 3;
            this.indexArray = new int[indicesCount];
        }

        public int IndicesCount
        {
            get { return indicesCount; }
        }

        public int TrianglesCount
        {
            get { return trianglesCount; }
        }

        public int[] IndexArray
        {
            get { return indexArray; }
        }

        /// <summary>
        /// Writes at triangleIndex * 3, so triangle 2 fills slots 6, 7 and 8. An index at or beyond
        /// TrianglesCount throws IndexOutOfRangeException, and writing an index again overwrites
        /// its earlier values.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "triangleIndex*3")]
        public void AddTriangle(int triangleIndex, int v1, int v2, int v3)
        {
            int index = triangleIndex * 3;
            indexArray[index++] = v1;
            indexArray[index++] = v2;
            indexArray[index++] = v3;
        }
    }
}
