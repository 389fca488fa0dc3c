/*
 * Building blocks of the COLLADA object model that the exporter assembles: typed params, accessor
 * factories that group a flat float array into fixed-size tuples, inputs that carry an index
 * offset, vertex and scene containers, and a triangle primitive with a flat index array. The
 * exporter passes the factories to FloatArray along with the array size. The containers expose
 * their lists directly, so callers fill them after construction.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common;

namespace Karta.D3.Collada
{
    #region Utility classes

    /// <summary>
    /// Names one component of an accessor tuple together with its value type; both are fixed at
    /// construction.
    /// </summary>
    public class Param
    {
        private string name;
        private string paramType;

        public Param(string name, string paramType)
        {
            this.name = name;
this.paramType = paramType;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string ParamType
        {
            get
            {
                return this.paramType;
            }
        }
    }

    public class STAccessorFactory : IAccessorFactory
    {
        public Accessor CreateAccessor(IDataSourceArray array)
        {
            // The count is integer-divided by the stride of 2, so an array of 10 floats gives 5 ST
            // pairs; an odd trailing value falls outside every pair.
            Accessor res = new Accessor(array, array.Count / 2, 2);
            // Params are added in tuple order, so S maps to the first float of each pair and T to
            // the second.
            res.Param.Add(new Param("S", "float"));
            res.Param.Add(new Param("T", "float"));
            return res;
        }
    }

    public class XyzAccessorFactory : IAccessorFactory
    {
        public Accessor CreateAccessor(IDataSourceArray array)
        {
            // Same scheme with stride 3: 12 floats give 4 tuples, with X, Y and Z mapped to the
            // first, second and third float of each.
            Accessor accessor = new Accessor(array, array.Count / 3, 3);
            accessor.Param.Add(new Param("X", "float"));
            accessor.Param.Add(new Param("Y", "float"));
            accessor.Param.Add(new Param("Z", "float"));
            return accessor;
        }
    }

    /// <summary>
    /// An input that also records which slot of each index group it reads; the exporter gives both
    /// triangle inputs offset 0, so a single index serves both of them.
    /// </summary>
    public class SharedInput : UnsharedInput
    {
        private readonly int offset;

        public SharedInput(string semantic, DataSource source, int offset) : base(semantic, source)
        {
            this.offset = offset;
        }

        public int Offset
        {
            get
            {
                return this.offset;
            }
        }
    }

    /// <summary>
    /// A data source that groups per-vertex inputs; the constructor puts the position input first,
    /// and more inputs can be appended through Inputs.
    /// </summary>
    public class MeshVertices : DataSource
    {
        private List<UnsharedInput> inputs = new List<UnsharedInput>();

        public MeshVertices(string id, UnsharedInput positionInput) : base(id)
        {
            this.Id = id;
            this.inputs.Add(positionInput);
        }

        public IList<UnsharedInput> Inputs
        {
            get
            {
                return this.inputs;
            }
        }
    }

    /// <summary>
    /// Root of the scene graph; top-level nodes are appended through Nodes after construction.
    /// </summary>
    public class VisualScene : ColladaObject
    {
        private List<SceneNode> nodes = new List<SceneNode>();

        public VisualScene(string id)
        {
            this.Id = id;
        }

        public IList<SceneNode> Nodes
        {
            get
            {
                return this.nodes;
            }
        }
    }

    /// <summary>
    /// Scene graph node that can nest child nodes and hold geometry instances and layer names; all
    /// three lists start empty.
    /// </summary>
    public class SceneNode : ColladaObject
    {
        private List<string> layers = new List<string>();
        private List<SceneNode> nodes = new List<SceneNode>();
        private List<InstanceGeometry> geometries = new List<InstanceGeometry>();

        public SceneNode()
        {
        }

        public IList<string> Layers
        {
            get
            {
                return this.layers;
            }
        }

        public IList<SceneNode> Nodes
        {
            get
            {
                return this.nodes;
            }
        }

        public IList<InstanceGeometry> Geometries
        {
            get
            {
                return this.geometries;
            }
        }
    }

    /// <summary>
    /// The index array is sized at construction and filled in place through Indices, which hands
    /// out the array itself rather than a copy.
    /// </summary>
    public class Triangles : GeometricPrimitive
    {
        private int[] indices;

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "indices")]
        public Triangles(int primitivesCount, int indicesCount) : base(primitivesCount)
        {
            this.indices = new int[indicesCount];
        }

        [SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Indices")]
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public int[] Indices
        {
            get
            {
                return this.indices;
            }
        }
    }

    #endregion
}
