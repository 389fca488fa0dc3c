namespace Valtenor.OsmLibrary.Pbf
{
    /// <summary>
    /// The kind of a relation member as the OSM PBF format encodes it.
    /// </summary>
    internal enum PbfRelationMemberType
    {
        Node = 0,
        Way = 1,
        Relation = 2,
    }
}
