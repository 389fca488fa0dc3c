/*
 * Holds triangle index data as a flat int array with index and triangle counts, filled one
 * triangle at a time.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3
{
    public interface ITrianglesDefinition
    {
        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Indices")]
        int IndicesCount { get; }

        int TrianglesCount { get; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        int[] IndexArray { get; }

        /// <summary>
        /// Takes the triangle's position and its three vertex indices.
        /// </summary>
        void AddTriangle(int triangleIndex, int v1, int v2, int v3);
    }
}
