using ProtoBuf;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.OsmLibrary.Pbf
{
    // not used at the moment, but nice to have around
    [ProtoContract]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    class ChangeSet
    {
    }
}
