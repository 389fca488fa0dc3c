/*
 * Collects OSM nodes, ways, areas and relations that match a spatial condition, either from the
 * whole data source within a bounding rectangle or, for a subquery, from the features an earlier
 * subset collected. A root subset gets a feature reference, bounds and data source, and a child
 * subset copies those three and links to its parent. Filter records a specification target, either
 * given or derived from the parent's target and the feature types, and then sends the work to a
 * routine for that kind of feature. On a child, that routine picks a parent-to-child rule such as
 * way-to-nodes or relation-to-member-ways. Results build up in four lists shown by the public
 * properties, so a parent must be filtered before its child, because the child reads the parent's
 * lists and recorded target.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Specifications;
using System.Diagnostics.CodeAnalysis;

namespace Karta.RenderingRules
{
    /// <summary>
    /// A subset of <see cref="OsmData"/>, optionally filtered by subquering operation(s). Serves as a container
    /// for OSM objects.
    /// </summary>
    /// <seealso cref="OsmData"/>
    public class OsmDataSubset
    {
        /// <summary>
        /// Null for a root subset. For a subquery it is the subset whose lists and recorded
        /// specificationTarget decide what this one filters. It is set only in the constructor and
        /// tested through HasParentSubset.
        /// </summary>
        private OsmDataSubset parentSubset;

        private readonly FeatureReference featureReference;
        private readonly IGeometryBounds subsetBounds;
        /// <summary>
        /// Set by Filter and sometimes overwritten by FilterByAreas. A child reads it through
        /// ParentSpecificationTarget, so it is null until Filter has run, and it stays null after a
        /// root query with a null target.
        /// </summary>
        private string specificationTarget;
        private readonly IOsmDataDirectAndFastAccess osmData;

        /// <summary>
        /// Result lists. The filter routines only append to them, so calling Filter twice on one
        /// instance adds to the earlier results and does not replace them.
        /// </summary>
        private List<IFeaturePolygonElement> areas = new List<IFeaturePolygonElement>();
        private List<OsmNode> nodes = new List<OsmNode>();
        private List<OsmRelation> relations = new List<OsmRelation>();
        private List<OsmWay> ways = new List<OsmWay>();

        /// <summary>
        /// Creates a new root subset using a bounding rectangle.
        /// </summary>
        /// <param name="featureReference">Determines which type we are looking for (node, way, relation...).</param>
        /// <param name="subsetBounds">Bounding rectangle.</param>
        /// <param name="osmData">OSM data source used to filter new features into this <see cref="OsmDataSubset"/>.</param>
        public OsmDataSubset(FeatureReference featureReference, IGeometryBounds subsetBounds, IOsmDataDirectAndFastAccess osmData)
        {
            Contract.Requires(featureReference != null);
            Contract.Requires(subsetBounds != null);
            Contract.Requires(osmData != null);
            // A root subset has no parent, which makes HasParentSubset false and sends each filter
            // routine to the whole data source or the feature creator.
            Contract.Ensures(this.parentSubset == null);

            this.osmData = osmData;
            this.featureReference = featureReference;
            this.subsetBounds = subsetBounds;
        }

        /// <summary>
        /// Creates a new subset whose features are filtered from the features of a parent subset.
        /// </summary>
        /// <param name="parentSubset">Subset whose features will be used to filter new features.</param>
        public OsmDataSubset(OsmDataSubset parentSubset)
        {
            Contract.Requires(parentSubset != null);

            // The child shares the parent's data source, feature reference and bounds, so a
            // subquery is limited by the same rectangle and feature types as the query it refines.
            this.osmData = parentSubset.osmData;
            this.featureReference = parentSubset.featureReference;
            this.subsetBounds = parentSubset.subsetBounds;
            this.parentSubset = parentSubset;
        }

        #region Public properties

        /// <summary>
        /// OSM areas in this instance of <see cref="OsmDataSubset"/>.
        /// </summary>
        /// <seealso cref="IFeaturePolygonElement"/>
        public IList<IFeaturePolygonElement> Areas
        {
            get
            {
                Contract.Ensures(Contract.Result<IList<IFeaturePolygonElement>>() != null);
                // Returns the field itself, so items a caller adds or removes here are also seen
                // by any child subset that reads this list.
                return this.areas;
            }
        }

        /// <summary>
        /// OSM nodes in this instance of <see cref="OsmDataSubset"/>.
        /// </summary>
        /// <seealso cref="OsmNode"/>
        public IList<OsmNode> Nodes
        {
            get
            {
                Contract.Ensures(Contract.Result<IList<OsmNode>>() != null);
                return this.nodes;
            }
        }

        /// <summary>
        /// OSM relations in this instance of <see cref="OsmDataSubset"/>.
        /// </summary>
        /// <seealso cref="OsmRelation"/>
        public IList<OsmRelation> Relations
        {
            get
            {
                Contract.Ensures(Contract.Result<IList<OsmRelation>>() != null);
                return this.relations;
            }
        }

        /// <summary>
        /// OSM ways in this instance of <see cref="OsmDataSubset"/>.
        /// </summary>
        /// <seealso cref="OsmWay"/>
        public IList<OsmWay> Ways
        {
            get
            {
                Contract.Ensures(Contract.Result<IList<OsmWay>>() != null);
                return this.ways;
            }
        }

        /// <summary>
        /// Gives the target the parent recorded in its last Filter call, for example "way" after
        /// the parent ran Filter("way", ...). It reads parentSubset directly, so it is only usable
        /// on a child subset.
        /// </summary>
        public string ParentSpecificationTarget
        {
            get
            {
                return parentSubset.specificationTarget;
            }
        }

        #endregion Public properties

        /// <summary>
        /// Target strings that Filter accepts. "osmnetwork" matches no case in Filter's switch, so
        /// passing it takes the default branch and returns false.
        /// </summary>
        public const string TargetNode = "node";
        public const string TargetWay = "way";
        public const string TargetArea = "area";
        public const string TargetRelation = "relation";
        public const string TargetOsmNetwork = "osmnetwork";

        /// <summary>
        /// Filters OSM features into this <see cref="OsmDataSubset"/> instance based on <paramref name="condition"/>.
        /// Only the features that match <paramref name="condition"/> will be filtered in.
        /// </summary>
        /// <param name="target">Specification target such as "relation" or "way".</param>
        /// <param name="condition">Spatial condition to match.</param>
        /// <param name="context">Context in which the "IsMatch" method will be evaluated.</param>
        public bool Filter(string target, ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            // Only a subquery replaces a null target with one derived from the parent. A root
            // subset keeps whatever it is given, including null.
            if (HasParentSubset) // subquerying
            {
                this.specificationTarget = target ?? DetermineTargetBasedOnParentTarget();
            }
            else // main rendering
            {
                this.specificationTarget = target;
            }

            // The switch reads the derived specificationTarget, so a subquery with a null target
            // takes the null branch only when no target could be derived.
            switch (this.specificationTarget)
            {
                case TargetNode:
                    FilterByNodes(condition, context); // because nodes are filtered first
                    break;
                case TargetWay:
                    FilterByWays(condition, context);
                    break;
                case TargetArea:
                    FilterByAreas(condition, context);
                    break;
                case TargetRelation:
                    FilterByRelations(condition, context);
                    break;
                case null:
                    Contract.Assert(HasParentSubset);

                    // Runs the area, way and node routines in turn on the same instance, so one
                    // call can fill several result lists.
                    FilterByAreas(condition, context);
                    FilterByWays(condition, context);
                    FilterByNodes(condition, context);

                    break;
                default:
                    // An unknown target string leaves the subset unchanged and reports false
                    // instead of throwing.
                    return false;
            }

            return true;
        }

        #region Filtering

        /// <summary>
        /// A root subset has its areas built by OsmDataFeatureCreator over the data source and
        /// bounds. On a child, areas come from the way-collecting routines, so those results go
        /// into the Ways list and not into Areas.
        /// </summary>
        private void FilterByAreas(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            if (!HasParentSubset)
            {
                OsmDataFeatureCreator featureCreator = new OsmDataFeatureCreator(this.featureReference, this.subsetBounds, this.osmData);
                IEnumerable<IFeaturePolygonElement> areas = featureCreator.FindAreas(condition, context);
                this.areas.AddRange(areas);
            }
            else
            {
                switch (ParentSpecificationTarget)
                {
                    case TargetNode:
                        FilterByNodesWays(condition, context);
                        break;
                    case TargetRelation:
                        FilterByRelationsWays(condition, context);
                        break;
                    default:
                        // Only a node or relation parent can feed an area subquery. Any other
                        // parent target throws.
                        throw new InvalidOperationException();
                }
            }

            // When the feature reference is narrower than All, the recorded target becomes "area",
            // so a later child treats this subset as an area parent and takes nodes through
            // FilterByAreasNodes. In Filter's null-target branch this can replace the null target.
            if (this.featureReference.FeatureTypes != FeatureTypes.All)
            {
                specificationTarget = TargetArea;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "ByWays")]
        private void FilterByWays(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            // A root subset asks the feature creator for ways. A child builds its ways from its
            // parent: ways containing the parent's nodes, way members of the parent's relations,
            // or the parent's own ways filtered again.
            if (!HasParentSubset)
            {
                OsmDataFeatureCreator featureCreator = new OsmDataFeatureCreator(this.featureReference, this.subsetBounds, this.osmData);
                IEnumerable<OsmWay> ways = featureCreator.FindWays(condition, context);
                this.ways.AddRange(ways);
            }
            else
            {
                switch (ParentSpecificationTarget)
                {
                    case TargetNode:
                        FilterByNodesWays(condition, context);
                        break;
                    case TargetRelation:
                        FilterByRelationsWays(condition, context);
                        break;
                    case TargetWay:
                        // A way parent's list is passed through the same visibility, condition and
                        // bounds checks as a fresh way set.
                        FilterByWays(condition, parentSubset.ways, context);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        private void FilterByNodes(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            if (!HasParentSubset)
            {
                // A root node query scans every node in the data source and keeps each visible,
                // matching node whose point lies inside the bounds.
                FilterByNodes(condition, this.osmData.Nodes, context);
            }
            else
            {
                switch (ParentSpecificationTarget)
                {
                    // A way parent gives the node ids of its visible ways, and an area parent
                    // gives the nodes of each polygon. A node subquery on a node subset is
                    // rejected below.
                    case TargetWay:
                        FilterByWaysNodes(condition, context);
                        break;
                    case TargetArea:
                        FilterByAreasNodes(condition, context);
                        break;
                    case TargetRelation:
                        FilterByRelationsNodes(condition, parentSubset.relations);
                        break;
                    case TargetNode:
                        Contract.Assert(false);
                        throw new InvalidOperationException();
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        private void FilterByRelations(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            if (!HasParentSubset)
            {
                // A root relation query scans all relations in the data source. A relation parent
                // has its own relations filtered again with the same rules.
                FilterByRelations(condition, this.osmData.Relations, context);
            }
            else
            {
                switch (ParentSpecificationTarget)
                {
                    case TargetNode:
                        FilterByNodesRelations(condition, parentSubset.nodes);
                        break;
                    case TargetWay:
                        FilterByWaysRelations(condition, parentSubset.ways);
                        break;
                    case TargetArea:
                        FilterByAreasRelations(condition, parentSubset.areas);
                        break;
                    case TargetRelation:
                        FilterByRelations(condition, parentSubset.relations, context);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "condition")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "relations")]
        private void FilterByRelationsNodes(ISpatialCondition condition, IEnumerable<OsmRelation> relations)
        {
            throw new NotImplementedException();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "condition")]
        private void FilterByAreasNodes(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            // Nodes are not merged, so a node used by two parent areas, or listed twice in one
            // ring, is added once for each time it appears.
            foreach (IFeaturePolygonElement area in parentSubset.areas)
            {
                FilterNodesOfArea(area, condition, context);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        private void FilterNodesOfArea(IFeaturePolygonElement area, ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            // Handles three polygon shapes: a single closed way gives its node ids, a multipolygon
            // recurses into its outer rings and then its inner rings, and a connected way
            // collection gives its combined node ids. Any other implementation adds nothing.
            if (area is OsmWayAsFeaturePolygon)
            {
                OsmWay way = ((OsmWayAsFeaturePolygon)area).Way;
                AddMatchingNodes(way.Nodes, condition, context);
            }
            else if (area is OsmMultipolygon)
            {
                OsmMultipolygon multipolygon = (OsmMultipolygon)area;

                foreach (IFeaturePolygonElement outerPolygon in multipolygon.OuterPolygons)
                {
                    FilterNodesOfArea(outerPolygon, condition, context);
                }

                foreach (IFeaturePolygonElement innerPolygon in multipolygon.InnerPolygons)
                {
                    FilterNodesOfArea(innerPolygon, condition, context);
                }
            }
            else if (area is ConnectedOsmWaysCollection)
            {
                ConnectedOsmWaysCollection waysSet = (ConnectedOsmWaysCollection)area;
                AddMatchingNodes(waysSet.Nodes, condition, context);
            }
        }

        /// <summary>
        /// Resolves each id through the data source and skips ids it does not hold. A node is then
        /// kept only if it is visible, matches the condition, and its X,Y point lies inside the
        /// bounds.
        /// </summary>
        private void AddMatchingNodes(IEnumerable<long> nodesToMatch, ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            foreach (long nodeId in nodesToMatch)
            {
                if (this.osmData.HasNode(nodeId))
                {
                    OsmNode node = this.osmData.GetNode(nodeId);
                    if (node.IsVisible
                        && condition.IsMatch(node, context))
                    {
                        // Nodes use a point-in-rectangle test, while ways further down only need
                        // their bounds to overlap the rectangle.
                        if (subsetBounds == null
                            || subsetBounds.IsInside(node.X, node.Y))
                        {
                            this.nodes.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only visible parent ways give nodes. A node shared by two ways is added twice, because
        /// AddMatchingNodes does no merging.
        /// </summary>
        private void FilterByWaysNodes(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            foreach (OsmWay way in parentSubset.ways)
            {
                if (way.IsVisible)
                {
                    AddMatchingNodes(way.Nodes, condition, context);
                }
            }
        }

        /// <summary>
        /// Applies the same visibility, condition and bounds checks as AddMatchingNodes, but to
        /// node objects instead of ids.
        /// </summary>
        private void FilterByNodes(ISpatialCondition condition, IEnumerable<OsmNode> nodesToFilter, ISpatialConditionEvaluationContext context)
        {
            foreach (OsmNode node in nodesToFilter)
            {
                if (node.IsVisible
                    && condition.IsMatch(node, context))
                {
                    if (subsetBounds == null
                        || subsetBounds.IsInside(node.X, node.Y))
                    {
                        this.nodes.Add(node);
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "condition")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "ways")]
        private void FilterByAreasRelations(ISpatialCondition condition, System.Collections.Generic.List<IFeaturePolygonElement> ways)
        {
            throw new NotImplementedException();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "condition")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "nodes")]
        private void FilterByNodesRelations(ISpatialCondition condition, IEnumerable<OsmNode> nodes)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// For each visible parent node, every way in the data source is scanned, so the cost grows
        /// with parent nodes times ways. The dictionary keyed by way id keeps each way only once.
        /// For example, a way holding parent nodes 1 and 2 is added while node 1 is processed and
        /// then skipped for node 2 by the ContainsKey test.
        /// </summary>
        private void FilterByNodesWays(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            Dictionary<long, OsmWay> ways = new Dictionary<long, OsmWay>();

            foreach (OsmNode node in parentSubset.nodes)
            {
                if (node.IsVisible)
                {
                    foreach (OsmWay way in osmData.Ways)
                    {
                        if (way.IsVisible
                            && !ways.ContainsKey(way.ObjectId)
                            && way.ContainsNode(node.ObjectId, false)
                            && condition.IsMatch(way, context)
                            )
                        {
                            // A way is kept when its bounds overlap the rectangle, even if part of
                            // it lies outside.
                            if (subsetBounds != null)
                            {
                                Bounds2 wayBounds = osmData.GetWayBounds(way);

                                if (!subsetBounds.IntersectsWith(wayBounds))
                                {
                                    continue;
                                }
                            }
                            ways.Add(way.ObjectId, way);
                        }
                    }
                }
            }

            // Results are added in dictionary enumeration order, not in the order of the parent
            // nodes.
            this.ways.AddRange(ways.Values);
        }

        private void FilterByRelations(ISpatialCondition condition, IEnumerable<OsmRelation> relationsToFilter, ISpatialConditionEvaluationContext context)
        {
            foreach (OsmRelation relation in relationsToFilter)
            {
                // multipolygons shall never be filtered
                bool alwaysTrue = relation.HasTag("type", "multipolygon");

                // A relation is kept only if it is not tagged type=multipolygon, is visible and
                // matches the condition, so multipolygon relations are left out of relation
                // results whatever the condition says.
                if (!alwaysTrue
                    && relation.IsVisible
                    && condition.IsMatch(relation, context)
                    )
                {
                    this.relations.Add(relation);
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "condition")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "context")]
        private void FilterByRelationsWays(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            // Each way member of a visible parent relation is wrapped in an
            // OsmWayWithRelationsMemberships keyed by way id. A way referenced by several
            // relations, or several times in one, ends up as one wrapper holding one membership
            // per reference. For example, a way that is "outer" in relation A and "inner" in
            // relation B becomes one item with two memberships.
            Dictionary<long, OsmWay> ways = new Dictionary<long, OsmWay>();

            foreach (OsmRelation relation in parentSubset.relations)
            {
                if (relation.IsVisible)
                {
                    foreach (OsmRelationMember relationMember in relation.EnumerateMembers())
                    {
                        // Node and relation members are ignored; only way references are followed.
                        if (relationMember.MemberReference.ReferenceType == OsmReferenceType.Way)
                        {
                            long wayId = relationMember.MemberReference.ReferenceId;

                            // Member references to ways the data source does not hold are skipped
                            // silently.
                            if (this.osmData.HasWay(wayId))
                            {
                                OsmWay way = this.osmData.GetWay(wayId);

                                if (way.IsVisible
                                    && condition.IsMatch(way, context)
                                    )
                                {
                                    if (subsetBounds != null)
                                    {
                                        Bounds2 wayBounds = osmData.GetWayBounds(way);

                                        if (!subsetBounds.IntersectsWith(wayBounds))
                                        {
                                            continue;
                                        }
                                    }

                                    OsmWayWithRelationsMemberships item = null;
                                    if (ways.ContainsKey(way.ObjectId))
                                    {
                                        object value = ways[way.ObjectId];
                                        if (value is OsmWayWithRelationsMemberships)
                                        {
                                            item = (OsmWayWithRelationsMemberships)value;
                                        }
                                    }

                                    if (item == null)
                                    {
                                        item = new OsmWayWithRelationsMemberships(way);
                                    }

                                    item.AddRelationMembership(relationMember.Role, relation);
                                    ways[way.ObjectId] = item;
                                }
                            }
                        }
                    }
                }
            }

            // The wrappers are stored as ways, so code reading Ways may receive
            // OsmWayWithRelationsMemberships instances that carry each way's relation roles.
            this.ways.AddRange(ways.Values);
        }

        /// <summary>
        /// Filters an existing way list by visibility, condition and overlap of the way's bounds
        /// with the rectangle, appending the survivors in their input order.
        /// </summary>
        private void FilterByWays(ISpatialCondition condition, IEnumerable<OsmWay> waysToFilter, ISpatialConditionEvaluationContext context)
        {
            foreach (OsmWay way in waysToFilter)
            {
                if (way.IsVisible
                    && condition.IsMatch(way, context)
                    )
                {
                    if (subsetBounds != null)
                    {
                        Bounds2 wayBounds = this.osmData.GetWayBounds(way);

                        if (!this.subsetBounds.IntersectsWith(wayBounds))
                        {
                            continue;
                        }
                    }

                    this.ways.Add(way);
                }
            }
        }

        #endregion Filtering

        /// <summary>
        /// Derives a target: a node parent gives "way" if the feature types include Way, otherwise
        /// "area" if they include Area; a way or area parent gives "node"; a null parent target
        /// gives the single feature type, or null for All. Mixed feature types are rejected for
        /// node and null parents. Any other combination throws, including a relation parent or a
        /// node parent with neither Way nor Area. For example, a parent target of "way" yields
        /// "node" whatever the feature types are.
        /// </summary>
        private string DetermineTargetBasedOnParentTarget()
        {
            if (ParentSpecificationTarget == TargetNode)
            {
                if (featureReference.IsOfMixedType)
                {
                    throw new InvalidOperationException("You cannot use subquerying on features of mixed type.");
                }

                if ((featureReference.FeatureTypes & FeatureTypes.Way) != 0)
                {
                    return TargetWay;
                }

                if ((featureReference.FeatureTypes & FeatureTypes.Area) != 0)
                {
                    return TargetArea;
                }
            }
            else if (ParentSpecificationTarget == TargetWay
                || ParentSpecificationTarget == TargetArea
                )
            {
                // A line or area parent is always refined into its nodes, without looking at the
                // feature types.
                return TargetNode;
            }
            else if (ParentSpecificationTarget == null)
            {
                if (featureReference.IsOfMixedType)
                {
                    throw new InvalidOperationException("You cannot use subquerying on features of mixed type.");
                }

                switch (featureReference.FeatureTypes)
                {
                    case FeatureTypes.Node:
                        return TargetNode;
                    case FeatureTypes.Way:
                        return TargetWay;
                    case FeatureTypes.Area:
                        return TargetArea;
                    case FeatureTypes.All:
                        return null;
                }
            }

            // Reached for a relation parent, for a node parent whose feature types hold neither
            // Way nor Area, and for a null parent target whose feature type matches no case.
            throw new InvalidOperationException();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "condition")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "ways")]
        private void FilterByWaysRelations(ISpatialCondition condition, IEnumerable<OsmWay> ways)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// True for subsets made with the parent constructor. It decides whether each filter
        /// routine searches the whole data source or works from the parent's lists.
        /// </summary>
        private bool HasParentSubset
        {
            get
            {
                return this.parentSubset != null;
            }
        }
    }
}
