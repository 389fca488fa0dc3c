/*
 * Mesh geometry element. The vertices object is fixed at construction, while data sources and
 * primitive groups are appended through lists that start empty and are never null.
 */
using System.Collections.Generic;

namespace Karta.D3.Collada
{
    public class Mesh : IGeometricElement
    {
        private readonly MeshVertices vertices;
        private List<DataSource> sources = new List<DataSource>();
        /// <summary>
        /// Typed by interface, so any IGeometricPrimitive implementation can be mixed in one list.
        /// </summary>
        private List<IGeometricPrimitive> primitives = new List<IGeometricPrimitive>();

        public Mesh(MeshVertices vertices)
        {
            this.vertices = vertices;
        }

        public IList<DataSource> Sources
        {
            get { return sources; }
        }

        public MeshVertices Vertices
        {
            get { return vertices; }
        }

        public IList<IGeometricPrimitive> Primitives
        {
            get { return primitives; }
        }
    }
}
