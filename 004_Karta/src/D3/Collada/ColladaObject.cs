/*
 * Base for identifiable elements. Id and Name start null and are freely settable, and
 * InstanceEffect and InstanceGeometry build their Url from the Id.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    public abstract class ColladaObject : IColladaObject
    {
        private string id;
        private string name;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
