/*
 * Builds an OsmFeature for a query by walking its specification tree: composite specifications
 * recurse and merge their children's results, and simple ones are sent by target to the area, line
 * and point scanners. Each scanner checks the feature-type flags, walks the whole given collection
 * and keeps only visible elements that match the condition. Areas come from multipolygon
 * relations, whose outer and inner member ways are joined into rings, and from closed ways. Lines
 * are gathered into a ways graph, and points are wrapped nodes.
 */
namespace Valtenor.OsmLibrary.Features
{
    using System;
    using System.Collections.Generic;
    using log4net;
    using Valtenor.OsmLibrary.Graphs;
    using Valtenor.OsmLibrary.Specifications;
    using Valtenor.OsmLibrary.Utilities;

    /// <summary>
    /// Finds features in in-memory OSM data by scanning it once per specification, without any
    /// spatial restriction. Targets: none (areas, lines and points by the feature types), "area",
    /// "way", "node" and "relation" (whose members are then filtered by the child specification).
    /// An unknown target gives an empty feature.
    /// </summary>
    public class FastOsmFeatureQueryExecutor : IFeatureQueryExecutor
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FastOsmFeatureQueryExecutor));

        private readonly IInMemoryOsmDataSource osmData;

        /// <summary>
        /// Initializes a new instance of the <see cref="FastOsmFeatureQueryExecutor"/> class.
        /// </summary>
        /// <param name="osmData">The data to search.</param>
        public FastOsmFeatureQueryExecutor(IInMemoryOsmDataSource osmData)
        {
            if (osmData == null)
            {
                throw new ArgumentNullException("osmData");
            }

            this.osmData = osmData;
        }

        /// <inheritdoc />
        public IFeature FindFeature(FeatureQuery query, ISpatialConditionEvaluationContext spatialConditionEvaluationContext)
        {
            // The query's feature reference provides both the identity of the result and the root
            // specification, so it must not be null.
            return this.FindFeature(query.FeatureReference, query.FeatureReference.Specification, spatialConditionEvaluationContext);
        }

        private OsmFeature FindFeature(FeatureReference featureReference, ISpatialSpecification specification, ISpatialConditionEvaluationContext context)
        {
            // Each recursion level builds its own feature over the same data, and a composite's
            // result is its children's results merged into it. A null specification matches no
            // branch and returns this empty feature.
            var feature = new OsmFeature(featureReference, this.osmData);
            CompositeSpecification composite = specification as CompositeSpecification;
            Specification simple = specification as Specification;
            if (composite != null)
            {
                foreach (ISpatialSpecification childSpecification in composite.Specifications)
                {
                    feature.Merge(this.FindFeature(featureReference, childSpecification, context));
                }
            }
            else if (simple != null)
            {
                this.FillFeature(feature, featureReference.FeatureTypes, simple, context);
            }
            else if (specification != null)
            {
                // Any specification that is neither composite nor simple stops the query instead
                // of being skipped.
                throw new NotSupportedException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unsupported specification type {0}.", specification.GetType().Name));
            }

            return feature;
        }

        private void FillFeature(OsmFeature feature, FeatureTypes featureTypes, Specification specification, ISpatialConditionEvaluationContext context)
        {
            ISpatialCondition condition = specification.Condition;
            // Target strings are compared exactly, so "Area" or "way " fall to the default case.
            switch (specification.Target)
            {
                case null:
                    this.AddAreas(feature, featureTypes, this.osmData.Ways, this.osmData.Relations, condition, context);
                    this.AddLines(feature, featureTypes, this.osmData.Ways, condition, context);
                    this.AddPoints(feature, featureTypes, this.osmData.Nodes, condition, context);
                    break;
                case "area":
                    this.AddAreas(feature, featureTypes, this.osmData.Ways, this.osmData.Relations, condition, context);
                    break;
                case "way":
                    this.AddLines(feature, featureTypes, this.osmData.Ways, condition, context);
                    break;
                case "node":
                    this.AddPoints(feature, featureTypes, this.osmData.Nodes, condition, context);
                    break;
                case "relation":
                    this.FillFromRelations(feature, featureTypes, specification, context);
                    break;
                default:
                    // An unknown target adds nothing, so the caller gets an empty feature, and the
                    // target is logged only when debug logging is on.
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Unknown specification target '{0}'", specification.Target);
                    }

                    break;
            }
        }

        private void FillFromRelations(OsmFeature feature, FeatureTypes featureTypes, Specification specification, ISpatialConditionEvaluationContext context)
        {
            Specification child = specification.ChildSpecification as Specification;
            // Member filtering uses the child's condition only when the child is a simple
            // Specification. A null or composite child is replaced by a TautologyCondition.
            ISpatialCondition memberCondition = child != null ? child.Condition : new TautologyCondition();
            // Members are keyed by ID, so a way or node that belongs to several matching relations
            // is added once.
            var memberWays = new Dictionary<long, OsmWay>();
            var memberNodes = new Dictionary<long, OsmNode>();
            var memberRelations = new List<OsmRelation>();
            foreach (OsmRelation relation in this.osmData.Relations)
            {
                // The parent specification's condition selects the relations, and the member
                // condition selects what is taken from them.
                if (!relation.IsVisible || !specification.Condition.IsMatch(relation, context))
                {
                    continue;
                }

                memberRelations.Add(relation);
                foreach (OsmRelationMember member in relation.EnumerateMembers())
                {
                    long id = member.MemberReference.ReferenceId;
                    // Members that refer to elements missing from the data are skipped. Relation
                    // members are not collected, so nested relations add nothing.
                    if (member.MemberReference.ReferenceType == OsmReferenceType.Way && this.osmData.HasWay(id))
                    {
                        memberWays[id] = this.osmData.GetWay(id);
                    }
                    else if (member.MemberReference.ReferenceType == OsmReferenceType.Node && this.osmData.HasNode(id))
                    {
                        memberNodes[id] = this.osmData.GetNode(id);
                    }
                }
            }

            // Without a child specification, the matching relations are also offered as area
            // sources, so multipolygon relations among them become areas. With a child, only
            // member ways can form areas.
            this.AddAreas(feature, featureTypes, memberWays.Values, child == null ? memberRelations : new List<OsmRelation>(), memberCondition, context);
            this.AddLines(feature, featureTypes, memberWays.Values, memberCondition, context);
            this.AddPoints(feature, featureTypes, memberNodes.Values, memberCondition, context);
        }

        private void AddAreas(OsmFeature feature, FeatureTypes featureTypes, IEnumerable<OsmWay> ways, IEnumerable<OsmRelation> relations, ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            // FeatureTypes is a flag set, so a query for Area and Line runs both scanners over the
            // same ways.
            if ((featureTypes & FeatureTypes.Area) == 0)
            {
                return;
            }

            // closed ways used as outer rings of a matching multipolygon are not added again
            var waysUsedAsOuterRings = new HashSet<long>();
            // Relations are handled before ways so that the set of outer-ring way IDs is complete
            // when closed ways are scanned.
            foreach (OsmRelation relation in relations)
            {
                if (!relation.IsVisible || !relation.HasTag("type", "multipolygon") || !condition.IsMatch(relation, context))
                {
                    continue;
                }

                // Outer way IDs are recorded while the members are read, before the rings are
                // joined. If joining fails, those IDs stay in the set, and the ways are not added
                // later as standalone areas either.
                try
                {
                    OsmMultipolygon multipolygon = this.ExtractMultipolygon(relation, waysUsedAsOuterRings);
                    // A relation with no closed outer ring, for example one with only inner
                    // members, adds no polygon.
                    if (multipolygon.OuterPolygons.Count > 0)
                    {
                        feature.AddPolygon(multipolygon);
                    }
                }
                catch (WaysToPolylinesConsolidatorException ex)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Multipolygon relation {0} skipped: {1}", relation.ObjectId, ex.Message);
                    }
                }
            }

            foreach (OsmWay way in ways)
            {
                // Only the outer-ring set is checked here, so a closed inner-ring way that matches
                // the condition on its own is still added as a separate area.
                if (way.IsClosed && way.IsVisible && !waysUsedAsOuterRings.Contains(way.ObjectId) && condition.IsMatch(way, context))
                {
                    feature.AddPolygon(new OsmWayAsFeaturePolygon(way, this.osmData));
                }
            }
        }

        private OsmMultipolygon ExtractMultipolygon(OsmRelation relation, ISet<long> waysUsedAsOuterRings)
        {
            var multipolygon = new OsmMultipolygon(relation);
            var outerWays = new List<OsmWay>();
            var innerWays = new List<OsmWay>();
            foreach (OsmRelationMember member in relation.EnumerateMembers())
            {
                long wayId = member.MemberReference.ReferenceId;
                // Members that are not ways, or whose way is absent or not visible, play no part
                // in the rings.
                if (member.MemberReference.ReferenceType != OsmReferenceType.Way || !this.osmData.HasWay(wayId))
                {
                    continue;
                }

                OsmWay way = this.osmData.GetWay(wayId);
                if (!way.IsVisible)
                {
                    continue;
                }

                // A member with an empty role counts as outer. Roles other than "outer" and
                // "inner" are ignored.
                if (string.IsNullOrEmpty(member.Role) || member.HasRole("outer"))
                {
                    outerWays.Add(way);
                    waysUsedAsOuterRings.Add(wayId);
                }
                else if (member.HasRole("inner"))
                {
                    innerWays.Add(way);
                }
            }

            this.AddRings(outerWays, multipolygon.OuterPolygons);
            this.AddRings(innerWays, multipolygon.InnerPolygons);
            return multipolygon;
        }

        private void AddRings(IList<OsmWay> ways, ICollection<IFeaturePolygonElement> rings)
        {
            // The consolidator joins the ways end to end. Only its closed polylines become rings
            // here, so open chains left over from the ways are dropped.
            foreach (ConnectedOsmWaysCollection ring in new WaysToPolylinesConsolidator().Consolidate(ways).ClosedPolylines)
            {
                // A ring made of one closed way is wrapped directly. A ring joined from several
                // ways is kept as the collection itself.
                if (ring.ConstituentWays.Count == 1)
                {
                    rings.Add(new OsmWayAsFeaturePolygon(ring.ConstituentWays[0], this.osmData));
                }
                else
                {
                    // The joined ring looks up its node positions in this data only when its
                    // points are first read, so the source must be set before the ring is used.
                    ring.OsmDataSource = this.osmData;
                    rings.Add(ring);
                }
            }
        }

        private void AddLines(OsmFeature feature, FeatureTypes featureTypes, IEnumerable<OsmWay> ways, ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            if ((featureTypes & FeatureTypes.Line) == 0)
            {
                return;
            }

            // All matching ways from this call go into one graph. They are merged into polylines
            // only later, when the feature's polylines are requested.
            var graph = new OsmWaysGraph(null, false);
            foreach (OsmWay way in ways)
            {
                if (way.IsVisible && condition.IsMatch(way, context))
                {
                    graph.AddWay(way);
                }
            }

            feature.AddOsmWaysGraph(graph);
        }

        private void AddPoints(OsmFeature feature, FeatureTypes featureTypes, IEnumerable<OsmNode> nodes, ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            if ((featureTypes & FeatureTypes.Point) == 0)
            {
                return;
            }

            // Every matching visible node becomes its own point element, and nothing is
            // deduplicated beyond the uniqueness of the input collection.
            foreach (OsmNode node in nodes)
            {
                if (node.IsVisible && condition.IsMatch(node, context))
                {
                    feature.AddPoint(new OsmNodeAsFeaturePoint(node));
                }
            }
        }
    }
}
