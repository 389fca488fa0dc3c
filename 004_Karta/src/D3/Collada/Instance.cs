/*
 * Base for instance references. Sid and Name are settable, and each subclass decides how Url is
 * produced; InstanceMaterial does so by throwing.
 */
using System.Diagnostics.CodeAnalysis;

namespace Karta.D3.Collada
{
    public abstract class Instance : IInstance
    {
        public abstract string Url { get; }

        private string sid;
        private string name;

        public string Sid
        {
            get { return sid; }
            set { sid = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
