/*
 * Names one geometric element, such as a Mesh, with an Id that InstanceGeometry turns into a "#id"
 * Url. The element cannot be replaced after construction.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class Geometry : ColladaObject
    {
        private IGeometricElement geometricElement;

        public Geometry(string id, IGeometricElement geometricElement)
        {
            this.Id = id;
            this.geometricElement = geometricElement;
        }

        public IGeometricElement GeometricElement
        {
            get { return geometricElement; }
        }
    }
}
