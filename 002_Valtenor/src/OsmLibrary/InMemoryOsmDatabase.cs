namespace Valtenor.OsmLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Valtenor.Common.FileSystem;
    using Valtenor.Common.Tasks;
    using Valtenor.Geometry;
    using Pbf;

    /// <summary>
    ///   A simple in-memory implementation of the <see cref="IOsmDataSource" /> .
    /// </summary>
    public class InMemoryOsmDatabase : IInMemoryOsmDataSource
    {
        #region Static Fields
        // Use array for faster lookup.
        private static readonly string[] osmObjectActionStringConstants = new[]
                                                                              { null, "delete", "modify" };

        // Use array for faster lookup.
        private static readonly string[] osmReferenceTypeStringConstants = new[]
                                                                               { null, "node", "way", "relation" };
        #endregion

        #region Fields
        private readonly List<OsmBoundingBox> boundingBoxes = new List<OsmBoundingBox>();
        private readonly Dictionary<long, OsmNode> nodes = new Dictionary<long, OsmNode>();
        private readonly Dictionary<long, OsmRelation> relations = new Dictionary<long, OsmRelation>();
        private readonly Dictionary<long, OsmWay> ways = new Dictionary<long, OsmWay>();
        /// <summary>
        /// Notes keep insertion order and allow repeated pairs.
        /// </summary>
        private readonly List<Tuple<string, string>> notes = new List<Tuple<string, string>>();

        private bool disposed;
        #endregion

        #region Static Constructors/Destructors
        /// <summary>
        ///   Creates a new in-memory database of OSM data using the specified OSM XML input file.  The method infers the filesystem from the full filename.
        /// </summary>
        /// <param name="osmFileName"> The OSM file name including the full path. </param>
        /// <param name="fileSystem"> The input file system. </param>
        /// <returns> The created in-memory OSM data database. </returns>
        public static InMemoryOsmDatabase FromXmlFile(string osmFileName, IFileSystem fileSystem)
        {
            var xmlReader = new OsmXmlReader();
            var osmDataSource = new InMemoryOsmDatabase();
            xmlReader.Read(osmFileName, fileSystem, osmDataSource);
            return osmDataSource;
        }

        /// <summary>
        /// Creates a new in-memory database of OSM data using the specified OSM XML input file.  The method infers the filesystem from the full filename.
        /// </summary>
        /// <param name="osmFileName">The OSM file name including the full path.</param>
        /// <param name="fileSystem">The input file system.</param>
        /// <param name="taskExecutionContext">The execution context used to cancel the file load.</param>
        /// <returns>
        /// The created in-memory OSM data database.
        /// </returns>
        public static InMemoryOsmDatabase FromXmlFile(string osmFileName, IFileSystem fileSystem, ITaskExecutionContext taskExecutionContext)
        {
            var osmDataSource = new InMemoryOsmDatabase();
            var xmlReader = new OsmXmlReader { TaskExecutionContext = taskExecutionContext };
            xmlReader.Read(osmFileName, fileSystem, osmDataSource);
            return osmDataSource;
        }

        /// <summary>
        ///   Creates a new in-memory database of OSM data using the specified OSM PBF input file.
        /// </summary>
        /// <param name="osmFileName"> The OSM file name including the full path. </param>
        /// <param name="fileSystem"> The file system. </param>
        /// <returns> The created in-memory OSM data database. </returns>
        public static InMemoryOsmDatabase FromPbfFile(string osmFileName, IFileSystem fileSystem)
        {
            var osmDataSource = new InMemoryOsmDatabase();
            // The using block disposes the reader even when Read throws. The exception then
            // propagates and no database is returned.
            using (IOsmReader pbfReader = new FasterOsmPbfReader())
            {
                pbfReader.Read(osmFileName, fileSystem, osmDataSource);
            }

            return osmDataSource;
        }

        /// <summary>
        /// Creates a new in-memory database of OSM data using the specified OSM PBF input file.
        /// </summary>
        /// <param name="osmFileName">The OSM file name.</param>
        /// <param name="fileSystem">The input file system.</param>
        /// <param name="taskExecutionContext">The execution context used to cancel the file load.</param>
        /// <returns>
        /// The created in-memory OSM data database.
        /// </returns>
        public static InMemoryOsmDatabase FromPbfFile(string osmFileName, IFileSystem fileSystem, ITaskExecutionContext taskExecutionContext)
        {
            var osmDataSource = new InMemoryOsmDatabase();
            using (IOsmReader pbfReader = new FasterOsmPbfReader())
            {
                // The context is set before Read so that it applies to the whole load.
                pbfReader.TaskExecutionContext = taskExecutionContext;
                pbfReader.Read(osmFileName, fileSystem, osmDataSource);
            }

            return osmDataSource;
        }
        #endregion

        #region Public Properties
        /// <summary>
        ///   Gets the number of bounding boxes in the database.
        /// </summary>
        /// <value> The bounding boxes count. </value>
        public int BoundingBoxesCount
        {
            get
            {
                return this.boundingBoxes.Count;
            }
        }

        /// <summary>
        ///   Gets the bounding boxes in the database.
        /// </summary>
        /// <value> The bounding boxes. </value>
        public IList<OsmBoundingBox> BoundingBoxes
        {
            get
            {
                // This returns the live list, so boxes added through it count in CalculateBounds
                // just as AddBoundingBox ones do.
                return this.boundingBoxes;
            }
        }

        /// <summary>
        ///   Gets the nodes count.
        /// </summary>
        /// <value> The nodes count. </value>
        public int NodesCount
        {
            get
            {
                return this.nodes.Count;
            }
        }

        /// <summary>
        ///   Gets the relations count.
        /// </summary>
        /// <value> The relations count. </value>
        public int RelationsCount
        {
            get
            {
                return this.relations.Count;
            }
        }

        /// <summary>
        ///   Gets the ways count.
        /// </summary>
        /// <value> The ways count. </value>
        public int WaysCount
        {
            get
            {
                return this.ways.Count;
            }
        }

        /// <summary>
        ///   Gets the Nodes.
        /// </summary>
        /// <value> The Nodes. </value>
        public IEnumerable<OsmNode> Nodes
        {
            get
            {
                // This is a live view of the dictionary, so adding or removing nodes while
                // enumerating it throws.
                return this.nodes.Values;
            }
        }

        /// <summary>
        /// Gets the notes.
        /// </summary>
        public IEnumerable<Tuple<string, string>> Notes
        {
            get
            {
                return this.notes;
            }
        }

        /// <summary>
        ///   Gets the Relations.
        /// </summary>
        /// <value> The Relations. </value>
        public IEnumerable<OsmRelation> Relations
        {
            get
            {
                return this.relations.Values;
            }
        }

        /// <summary>
        ///   Gets the Ways.
        /// </summary>
        /// <value> The Ways. </value>
        public IEnumerable<OsmWay> Ways
        {
            get
            {
                return this.ways.Values;
            }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value> The tag. </value>
        public object Tag { get; set; }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        ///   Adds a bounding box to the database.
        /// </summary>
        /// <param name="boundingBox"> The bounding box to add. </param>
        public void AddBoundingBox(OsmBoundingBox boundingBox)
        {
            this.boundingBoxes.Add(boundingBox);
        }

        /// <summary>
        ///   Adds the node.
        /// </summary>
        /// <param name="node"> The node to add. </param>
        public void AddNode(OsmNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // A repeated node id is accepted only when both the incoming and the stored node carry
            // extended data. The higher version then wins, and an equal or lower version is
            // dropped silently. For example, with version 3 stored, an incoming 5 replaces it and
            // an incoming 3 is ignored. Any other repeat throws and leaves the stored node
            // unchanged.
            if (this.nodes.ContainsKey(node.ObjectId))
            {
                if (node.HasExtendedData)
                {
                    OsmNode existingNode = this.nodes[node.ObjectId];
                    if (existingNode.HasExtendedData)
                    {
                        int existingVersion = existingNode.ExtendedData.Version;
                        if (node.ExtendedData.Version > existingVersion)
                        {
                            this.nodes[node.ObjectId] = node;
                        }

                        return;
                    }
                }

                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "There are multiple versions of node {0}", node.ObjectId));
            }

            this.nodes.Add(node.ObjectId, node);
        }

        /// <summary>
        /// Adds the note.
        /// </summary>
        /// <param name="noteType">Type of the note.</param>
        /// <param name="note">The note.</param>
        public void AddNote(string noteType, string note)
        {
            notes.Add(new Tuple<string, string>(noteType, note));
        }

        /// <summary>
        ///   The add way.
        /// </summary>
        /// <param name="way"> The way. </param>
        public void AddWay(OsmWay way)
        {
            if (way == null)
            {
                throw new ArgumentNullException("way");
            }

            // Duplicate ids follow the same rule as in AddNode: the higher version wins when both
            // ways have extended data, and the call throws otherwise.
            if (this.ways.ContainsKey(way.ObjectId))
            {
                if (way.HasExtendedData)
                {
                    OsmWay existingWay = this.ways[way.ObjectId];
                    if (existingWay.HasExtendedData)
                    {
                        int existingVersion = existingWay.ExtendedData.Version;
                        if (way.ExtendedData.Version > existingVersion)
                        {
                            this.ways[way.ObjectId] = way;
                        }

                        return;
                    }
                }

                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "There are multiple versions of way {0}", way.ObjectId));
            }

            this.ways.Add(way.ObjectId, way);
        }

        /// <summary>
        ///   The add way complete.
        /// </summary>
        /// <param name="way"> The way. </param>
        /// <param name="osmDataSource"> The osm data source. </param>
        public void AddWayComplete(OsmWay way, IOsmDataFastAccess osmDataSource)
        {
            // This runs first, so a null way throws ArgumentNullException and a duplicate way
            // throws before any node is copied.
            this.AddWay(way);
            foreach (long nodeId in way.Nodes)
            {
                // Nodes the source lacks are skipped, so the stored way can reference ids that are
                // absent here.
                if (osmDataSource.HasNode(nodeId))
                {
                    // Nodes already stored are kept as they are, since passing them to AddNode
                    // again would hit the duplicate rule and could throw.
                    if (!this.HasNode(nodeId))
                    {
                        // store node if it doesn't exist in storage yet
                        this.AddNode(osmDataSource.GetNode(nodeId));
                    }
                }
            }
        }

        /// <summary>
        /// The add relation.
        /// </summary>
        /// <param name="relation">
        /// The relation.
        /// </param>
        public void AddRelation(OsmRelation relation)
        {
            if (relation == null)
            {
                throw new ArgumentNullException("relation");
            }

            // Duplicate ids follow the same rule as in AddNode: the higher version wins when both
            // relations have extended data, and the call throws otherwise.
            if (this.relations.ContainsKey(relation.ObjectId))
            {
                if (relation.HasExtendedData)
                {
                    OsmRelation existingRelation = this.relations[relation.ObjectId];
                    if (existingRelation.HasExtendedData)
                    {
                        int existingVersion = existingRelation.ExtendedData.Version;
                        if (relation.ExtendedData.Version > existingVersion)
                        {
                            this.relations[relation.ObjectId] = relation;
                        }

                        return;
                    }
                }

                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "There are multiple versions of relation {0}", relation.ObjectId));
            }

            this.relations.Add(relation.ObjectId, relation);
        }

        /// <summary>
        ///   Calculates the boundaries of the data from the actual data in the storage.
        /// </summary>
        /// <returns> The calculated bounds. </returns>
        public Bounds2 CalculateBounds()
        {
            var bounds = new Bounds2();
            // Stored bounding boxes take precedence. When at least one exists, node positions are
            // not looked at, so nodes outside the boxes never widen the result. Node coordinates
            // are used only when no box was added.
            if (this.boundingBoxes.Count > 0)
            {
                foreach (OsmBoundingBox boundingBox in this.boundingBoxes)
                {
                    bounds = bounds.Union(boundingBox.Bounds);
                }
            }
            else
            {
                // calculate bounds manually
                foreach (OsmNode node in this.nodes.Values)
                {
                    bounds.ExtendToCover(node.X, node.Y);
                }
            }

            return bounds;
        }

        /// <summary>
        ///   Removes all data from the database.
        /// </summary>
        public void Clear()
        {
            this.boundingBoxes.Clear();

            this.nodes.Clear();
            this.ways.Clear();
            this.relations.Clear();
        }

        /// <summary>
        ///   Called when [dispose].
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///   Formats the JOSM object action.
        /// </summary>
        /// <param name="action"> The action. </param>
        /// <returns> Formatted action as a string. May return null if the action type is None. </returns>
        public static string FormatJosmObjectAction(JosmObjectAction action)
        {
            // The enum's integer value is the array index, so the array order must follow the
            // enum's declared order, with position 0 mapping to null. A value outside the array
            // throws IndexOutOfRangeException.
            return osmObjectActionStringConstants[(int)action];
        }

        /// <summary>
        ///   Formats the type of the OSM reference.
        /// </summary>
        /// <param name="osmReferenceType"> Type of the OSM reference. </param>
        /// <returns> A formatted OSM reference type. </returns>
        public static string FormatOsmReferenceType(OsmReferenceType osmReferenceType)
        {
            // This indexes by the enum's integer value in the same way as FormatJosmObjectAction,
            // so the array order must match the enum.
            return osmReferenceTypeStringConstants[(int)osmReferenceType];
        }

        /// <summary>
        ///   The get node.
        /// </summary>
        /// <param name="nodeId"> The node id. </param>
        /// <returns> The node with the given ID. </returns>
        public OsmNode GetNode(long nodeId)
        {
            if (!this.nodes.ContainsKey(nodeId))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Node '{0}' is missing.", nodeId));
            }

            return this.nodes[nodeId];
        }

        /// <summary>
        /// The get relation.
        /// </summary>
        /// <param name="relationId">
        /// The relation id.
        /// </param>
        /// <returns>
        /// The relation with the given ID.
        /// </returns>
        public OsmRelation GetRelation(long relationId)
        {
            if (!this.relations.ContainsKey(relationId))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Relation '{0}' is missing.", relationId));
            }

            return this.relations[relationId];
        }

        /// <summary>
        ///   The get way.
        /// </summary>
        /// <param name="wayId"> The way id. </param>
        /// <returns> Way with ID given as parameter. </returns>
        public OsmWay GetWay(long wayId)
        {
            if (!this.ways.ContainsKey(wayId))
            {
                throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "Way '{0}' is missing.", wayId));
            }

            return this.ways[wayId];
        }

        /// <summary>
        /// The get way bounds.
        /// </summary>
        /// <param name="way">The way.</param>
        /// <returns>The bounds for the specified way.</returns>
        public Bounds2 GetWayBounds(OsmWay way)
        {
            Bounds2 bounds = new Bounds2();

            // also note that not all nodes are always there.
            int wayNodesCount = way.Nodes.Count;
            for (int nodeIndex = 0; nodeIndex < wayNodesCount; nodeIndex++)
            {
                long nodeId = way.Nodes[nodeIndex];
                // Node ids that are not stored are skipped. If none are stored, the result stays a
                // freshly constructed Bounds2.
                if (this.HasNode(nodeId))
                {
                    OsmNode node = this.nodes[nodeId];
                    bounds.ExtendToCover(node.X, node.Y);
                }
            }

            return bounds;
        }

        /// <summary>
        /// The has node.
        /// </summary>
        /// <param name="nodeId">
        /// The node id.
        /// </param>
        /// <returns>
        /// True if the storage has the node with the specified ID.
        /// </returns>
        public bool HasNode(long nodeId)
        {
            return this.nodes.ContainsKey(nodeId);
        }

        /// <summary>
        /// The has relation.
        /// </summary>
        /// <param name="relationId">
        /// The relation id.
        /// </param>
        /// <returns>
        /// True if the storage has the relation with the specified ID.
        /// </returns>
        public bool HasRelation(long relationId)
        {
            return this.relations.ContainsKey(relationId);
        }

        /// <summary>
        /// The has way.
        /// </summary>
        /// <param name="wayId">
        /// The way id.
        /// </param>
        /// <returns>
        /// True if the database has the way with the specified ID.
        /// </returns>
        public bool HasWay(long wayId)
        {
            return this.ways.ContainsKey(wayId);
        }

        /// <inheritdoc />
        public string AttributionText { get; set; }

        /// <inheritdoc />
        public IList<OsmNode> ListNodesForPolyline(ConnectedOsmWaysCollection polyline)
        {
            // The capacity assumes every node is stored; missing ones are skipped, so the list can
            // be shorter than NodesCount.
            var result = new List<OsmNode>(polyline.NodesCount);
            foreach (long nodeId in polyline.Nodes)
            {
                if (this.HasNode(nodeId))
                {
                    result.Add(this.nodes[nodeId]);
                }
            }

            return result;
        }

        /// <summary>
        /// The list nodes for way.
        /// </summary>
        /// <param name="wayId">
        /// The way id.
        /// </param>
        /// <returns>
        /// The <see cref="List&lt;OsmNode&gt;"/>.
        /// </returns>
        public IList<OsmNode> ListNodesForWay(long wayId)
        {
            // Throws KeyNotFoundException when the way is not stored.
            OsmWay way = this.GetWay(wayId);
            // The array is sized for every referenced node and then trimmed to the ones actually
            // stored. For example, a way listing 5 node ids with 3 of them stored yields an array
            // resized to length 3, in way order.
            var result = new OsmNode[way.NodesCount];
            int resultIndex = 0;
            for (int nodeIndex = 0; nodeIndex < way.NodesCount; nodeIndex++)
            {
                long nodeId = way.Nodes[nodeIndex];
                if (this.HasNode(nodeId))
                {
                    result[resultIndex++] = this.nodes[nodeId];
                }
            }

            if (resultIndex < result.Length)
            {
                Array.Resize(ref result, resultIndex);
            }

            return result;
        }

        /// <inheritdoc />
        public IList<OsmWay> ListRelationMemberWays(long relationId)
        {
            var result = new List<OsmWay>();
            // GetRelation throws when the relation is absent. Only way members are returned: a way
            // listed twice appears twice, and a way that is not stored is skipped.
            foreach (OsmRelationMember relationMember in this.GetRelation(relationId).EnumerateMembers())
            {
                if (relationMember.MemberReference.ReferenceType == OsmReferenceType.Way)
                {
                    long wayId = relationMember.MemberReference.ReferenceId;
                    if (this.HasWay(wayId))
                    {
                        result.Add(this.GetWay(wayId));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the file from the given XML data.
        /// </summary>
        /// <param name="xmlData">
        /// The data that holds the OSM XML data.
        /// </param>
        public void LoadXml(byte[] xmlData)
        {
            // This reads into this instance without clearing it, so loaded elements go through the
            // same duplicate rules as any other add.
            using (var dataStream = new System.IO.MemoryStream(xmlData))
            {
                var reader = new OsmXmlReader();
                reader.Read(dataStream, this);
            }
        }

        /// <summary>
        /// Parses the string indicating the action to <see cref="JosmObjectAction" /> .
        /// </summary>
        /// <param name="action"> The action. </param>
        /// <returns> Action indicator converted to enum type. </returns>
        public static JosmObjectAction ParseJosmObjectAction(string action)
        {
            if (action == null)
            {
                return JosmObjectAction.None;
            }

            // Matching ignores case, and a name not in the enum throws ArgumentException. Null is
            // handled above because Enum.Parse throws ArgumentNullException for it.
            return (JosmObjectAction)Enum.Parse(typeof(JosmObjectAction), action, true);
        }

        /// <summary>
        /// The parse osm reference type.
        /// </summary>
        /// <param name="referenceType">
        /// The reference type.
        /// </param>
        /// <returns>
        /// The <see cref="OsmReferenceType"/>.
        /// </returns>
        public static OsmReferenceType ParseOsmReferenceType(string referenceType)
        {
            // Matching ignores case. Unlike the action parser there is no default: null throws
            // ArgumentNullException and an unknown name throws ArgumentException.
            return (OsmReferenceType)Enum.Parse(typeof(OsmReferenceType), referenceType, true);
        }

        /// <inheritdoc />
        public void RemoveNode(long id)
        {
            // Removing an absent id does nothing. Ways that reference a removed node keep its id
            // until RemoveWaysWithMissingNodes drops them.
            this.nodes.Remove(id);
        }

        /// <inheritdoc />
        public void RemoveWay(long id)
        {
            this.ways.Remove(id);
        }

        /// <inheritdoc />
        public void RemoveRelation(long id)
        {
            this.relations.Remove(id);
        }

        /// <summary>
        /// Removes from the database all ways with nodes that are not present in the database anymore.
        /// </summary>
        public void RemoveWaysWithMissingNodes()
        {
            // Ids are collected first and removed afterwards, because removing from the dictionary
            // while enumerating its Values throws InvalidOperationException.
            var waysToRemove = new List<long>();
            foreach (OsmWay way in this.ways.Values)
            {
                foreach (long nodeId in way.Nodes)
                {
                    if (!this.nodes.ContainsKey(nodeId))
                    {
                        waysToRemove.Add(way.ObjectId);
                        // One missing node is enough to remove the way, and breaking here keeps
                        // each way id in the list only once.
                        break;
                    }
                }
            }

            // Relations that reference the removed ways are left unchanged.
            waysToRemove.ForEach(wayId => this.ways.Remove(wayId));
        }

        /// <inheritdoc />
        public IOsmDataBulkInsertSession StartBulkInsertSession(bool threadSafe)
        {
            // The flag selects the session class; EndBulkInsertSession below does nothing for this
            // store.
            if (!threadSafe)
            {
                return new InMemoryThreadUnsafeBulkInsertSession(this);
            }
            else
            {
                return new InMemoryThreadSafeBulkInsertSession(this);
            }
        }

        /// <inheritdoc />
        public void EndBulkInsertSession()
        {
        }

        /// <summary>
        ///   Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing"> if set to <c>true</c> [disposing]. </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }
        #endregion
    }
}
