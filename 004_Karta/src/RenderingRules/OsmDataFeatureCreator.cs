/*
 * Turns OSM nodes, ways and relations into rendering features, and finds the areas and ways that
 * match a spatial condition. Every result is clipped to optional query bounds, and null bounds
 * means no clipping. Relations are stitched into rings by a ways-to-polylines consolidator. A
 * relation whose ways cannot be consolidated is logged at debug level and skipped. The set of way
 * ids used as outer rings is shared by the multipolygon extraction and FindAreas, and it lasts as
 * long as the instance, so earlier calls change which closed ways FindAreas later returns on their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Geometry;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;
using Valtenor.OsmLibrary.Graphs;
using Valtenor.OsmLibrary.Specifications;
using Valtenor.OsmLibrary.Utilities;
using log4net;
using Wintellect.PowerCollections;

namespace Karta.RenderingRules
{
    public class OsmDataFeatureCreator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (OsmDataFeatureCreator));

        private readonly IFeatureReference featureReference;
        private readonly IGeometryBounds queryBounds;
        private readonly IOsmDataDirectAndFastAccess osmData;
        /// <summary>
        /// Ids of ways already returned as part of a relation's area; FindAreas checks it so that a
        /// closed way is not returned a second time as a standalone polygon. It is never cleared,
        /// so it grows over every call on this instance.
        /// </summary>
        private Set<long> waysUsedInRelationAsOuterPolygon = new Set<long>();

        public OsmDataFeatureCreator(IFeatureReference featureReference, IGeometryBounds queryBounds, IOsmDataDirectAndFastAccess osmData)
        {
            this.featureReference = featureReference;
            this.queryBounds = queryBounds;
            this.osmData = osmData;
        }

        /// <summary>
        /// Fills one feature from the subset for each geometry flag set on the reference. A
        /// reference flagged Area and LineString gets both polygons and a way graph, and a
        /// reference with none of the three flags yields an empty feature.
        /// </summary>
        public IFeature CreateFeature(OsmDataSubset osmDataSubset)
        {
            var feature = new OsmFeature(featureReference, osmData);

            if ((featureReference.FeatureTypes & FeatureTypes.Area) != 0)
            {
                FillAreaFeature(osmDataSubset, feature);
            }
            if ((featureReference.FeatureTypes & FeatureTypes.LineString) != 0)
            {
                FillLineFeature(osmDataSubset, feature);
            }
            if ((featureReference.FeatureTypes & FeatureTypes.Point) != 0)
            {
                FillPointFeature(osmDataSubset, feature);
            }

            return feature;
        }

        /// <summary>
        /// Sorts the relation's way members that are loaded and visible by role. A member with no
        /// role or the outer role goes to the outer list and its id is recorded. An inner member
        /// goes to the inner list, and any other role is dropped. Non-way members are ignored.
        /// </summary>
        public OsmMultipolygon ExtractMultipolygonFromRelation(OsmRelation relation)
        {
            var multiPolygon = new OsmMultipolygon(relation);

            var outerWays = new List<OsmWay>();
            var innerWays = new List<OsmWay>();

            foreach (var member in relation.EnumerateMembers())
            {
                if (member.MemberReference.ReferenceType == OsmReferenceType.WayReference)
                {
                    long wayId = member.MemberReference.ReferenceId;

                    if (osmData.HasWay(wayId))
                    {
                        OsmWay way = osmData.GetWay(wayId);
                        if (way.IsVisible)
                        {
                            if (string.IsNullOrEmpty(member.Role) || member.HasRole("outer"))
                            {
                                outerWays.Add(way);
                                waysUsedInRelationAsOuterPolygon.Add(wayId);
                            }
                            else if (member.HasRole("inner"))
                            {
                                innerWays.Add(way);
                            }
                        }
                    }
                }
            }

            // Each list is consolidated on its own, so an inner ring is never joined with an outer
            // one. Open chains left by the consolidator are dropped, and a consolidator exception
            // goes up to the caller.
            ConsolidateWaysIntoPolygons(outerWays, multiPolygon.OuterPolygons);
            ConsolidateWaysIntoPolygons(innerWays, multiPolygon.InnerPolygons);

            return multiPolygon;
        }

        /// <summary>
        /// Relations are scanned before ways so that the relation pass can fill
        /// waysUsedInRelationAsOuterPolygon first. The way pass then skips any closed way already
        /// covered by a relation.
        /// </summary>
        public IList<IFeaturePolygonElement> FindAreas(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            var areas = new List<IFeaturePolygonElement>();

            foreach (var relation in osmData.Relations)
            {
                if (relation.IsVisible)
                {
                    if (relation.HasTag("type", "multipolygon"))
                    {
                        try
                        {
                            // Extraction records the outer ways before the condition is tested, so
                            // the outer ways of a visible multipolygon that does not match are
                            // also held back from the standalone way pass.
                            var multiPolygon = ExtractMultipolygonFromRelation(relation);

                            if (condition.IsMatch(multiPolygon, context))
                            {
                                if (queryBounds == null || queryBounds.IntersectsWith(multiPolygon.Bounds))
                                {
                                    areas.Add(multiPolygon);
                                }
                            }
                        }
                        catch (WaysToPolylinesConsolidatorException ex)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("FindAreas.ExtractMultipolygonFromRelation failed on relation {0}. Reason: {1}", relation.ObjectId, ex);
                            }
                        }
                    }
                    else
                    {
                        // Any other relation is tested as a relation first, and only its closed
                        // polylines are then kept as areas.
                        if (condition.IsMatch(relation, context))
                        {
                            try
                            {
                                var openClosedPolylines = ExtractConsolidatedPolylinesFromRelation(relation);

                                foreach (var closedPolyline in openClosedPolylines.ClosedPolylines)
                                {
                                    closedPolyline.OsmDataSource = osmData;
                                    if (closedPolyline.Points.PointsCount > 0)
                                    {
                                        if (queryBounds == null || queryBounds.IntersectsWith(closedPolyline.Bounds))
                                        {
                                            areas.Add(closedPolyline);
                                        }
                                    }

                                    // This runs for every closed polyline, including empty ones
                                    // and ones outside the bounds, so their ways are also held
                                    // back from the way pass below.
                                    waysUsedInRelationAsOuterPolygon.AddMany(closedPolyline.ConstituentWays.Select((way) => way.ObjectId));
                                }
                            }
                            catch (WaysToPolylinesConsolidatorException ex)
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("FindAreas.ExtractConsolidatedPolylinesFromRelation failed on relation {0}. Reason: {1}", relation.ObjectId, ex);
                                }
                            }
                        }
                    }
                }
            }

            foreach (var way in osmData.Ways)
            {
                // Only closed ways can become areas here; open ways are ignored whatever the
                // condition says.
                if (way.IsClosed)
                {
                    if (way.IsVisible && condition.IsMatch(way, context) && !waysUsedInRelationAsOuterPolygon.Contains(way.ObjectId))
                    {
                        if (queryBounds == null || queryBounds.IntersectsWith(osmData.GetWayBounds(way)))
                        {
                            IFeaturePolygonElement polygon = new OsmWayAsFeaturePolygon(way, osmData);
                            areas.Add(polygon);
                        }
                    }
                }
            }

            return areas;
        }

        /// <summary>
        /// Ways are keyed by id, so each way appears once however many relations reference it. Ways
        /// reached through a matching visible multipolygon are wrapped with the roles and relations
        /// they belong to. The second pass adds plain matching ways that were not already found.
        /// </summary>
        public IEnumerable<OsmWay> FindWays(ISpatialCondition condition, ISpatialConditionEvaluationContext context)
        {
            var foundWays = new Dictionary<long, OsmWay>();

            foreach (var relation in osmData.Relations)
            {
                if (relation.IsVisible && relation.HasTag("type", "multipolygon") && condition.IsMatch(relation, context))
                {
                    foreach (var member in relation.EnumerateMembers())
                    {
                        if (member.MemberReference.ReferenceType == OsmReferenceType.WayReference)
                        {
                            long wayId = member.MemberReference.ReferenceId;
                            OsmWayWithRelationsMemberships osmWayWithRelations;
                            // During the relation pass only wrapped ways are added, so for a way
                            // seen before, the cast in the else branch returns the existing
                            // wrapper.
                            if (!foundWays.ContainsKey(wayId))
                            {
                                if (osmData.HasWay(wayId))
                                {
                                    OsmWay way = osmData.GetWay(wayId);
                                    if (way.IsVisible)
                                    {
                                        if (queryBounds != null)
                                        {
                                            Bounds2 wayBounds = osmData.GetWayBounds(way);
                                            if (!queryBounds.IntersectsWith(wayBounds))
                                            {
                                                // Each continue goes to the next member without
                                                // recording a membership: for ways outside the
                                                // bounds, ways that are not visible, and ways that
                                                // are not loaded.
                                                continue;
                                            }
                                        }

                                        osmWayWithRelations = new OsmWayWithRelationsMemberships(way);
                                        foundWays.Add(wayId, osmWayWithRelations);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                osmWayWithRelations = foundWays[wayId] as OsmWayWithRelationsMemberships;
                            }


                            // Example: a way that is the outer member of relation A and the inner
                            // member of relation B ends up as one wrapper with two memberships,
                            // (outer, A) and (inner, B).
                            osmWayWithRelations.AddRelationMembership(member.Role, relation);
                        }
                    }
                }
            }

            foreach (var way in osmData.Ways)
            {
                // Ways found through a relation are not tested against the condition again, so
                // they are kept because their relation matched.
                if (!foundWays.ContainsKey(way.ObjectId))
                {
                    if (way.IsVisible && condition.IsMatch(way, context))
                    {
                        if (queryBounds == null || queryBounds.IntersectsWith(osmData.GetWayBounds(way)))
                        {
                            foundWays.Add(way.ObjectId, way);
                        }
                    }
                }
            }

            return foundWays.Values;
        }

        /// <summary>
        /// Adds to an existing graph the relation's way members that are loaded, visible and within
        /// the bounds.
        /// </summary>
        private void AddRelationsWaysToGraph(OsmWaysGraph graph, OsmRelation relation)
        {
            foreach (var member in relation.EnumerateMembers())
            {
                if (member.MemberReference.ReferenceType == OsmReferenceType.WayReference)
                {
                    long wayId = member.MemberReference.ReferenceId;

                    if (osmData.HasWay(wayId))
                    {
                        OsmWay way = osmData.GetWay(wayId);
                        if (way.IsVisible)
                        {
                            if (queryBounds == null || queryBounds.IntersectsWith(osmData.GetWayBounds(way)))
                            {
                                graph.AddWay(way);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the loaded, visible way members whatever their role and consolidates them into
        /// open and closed polylines. It can throw WaysToPolylinesConsolidatorException.
        /// </summary>
        private OpenClosedConsolidatedPolylines ExtractConsolidatedPolylinesFromRelation(OsmRelation relation)
        {
            var ways = new List<OsmWay>();

            foreach (var member in relation.EnumerateMembers())
            {
                if (member.MemberReference.ReferenceType == OsmReferenceType.WayReference)
                {
                    long wayId = member.MemberReference.ReferenceId;

                    if (osmData.HasWay(wayId))
                    {
                        OsmWay way = osmData.GetWay(wayId);
                        if (way.IsVisible)
                        {
                            ways.Add(way);
                        }
                    }
                }
            }

            var consolidator = new WaysToPolylinesConsolidator();
            return consolidator.Consolidate(ways);
        }

        private void ConsolidateWaysIntoPolygons(IList<OsmWay> ways, ICollection<IFeaturePolygonElement> polygons)
        {
            var consolidator = new WaysToPolylinesConsolidator();
            OpenClosedConsolidatedPolylines outerPolygonsPolylines = consolidator.Consolidate(ways);
            foreach (var outerPolyline in outerPolygonsPolylines.ClosedPolylines)
            {
                // A ring made of a single way is wrapped as that way. A ring stitched from several
                // ways keeps the consolidated polyline and is given the data source before it is
                // added.
                if (outerPolyline.ConstituentWays.Count == 1)
                {
                    polygons.Add(new OsmWayAsFeaturePolygon(outerPolyline.ConstituentWays[0], osmData));
                }
                else
                {
                    outerPolyline.OsmDataSource = osmData;
                    polygons.Add(outerPolyline);
                }
            }
        }

        /// <summary>
        /// Standalone areas are bounds-checked directly. Relations are consolidated without regard
        /// to member roles, and each closed polyline with points inside the bounds becomes a
        /// polygon.
        /// </summary>
        private void FillAreaFeature(OsmDataSubset osmDataSubset, OsmFeature feature)
        {
            foreach (var closedWay in osmDataSubset.Areas)
            {
                if (queryBounds == null || queryBounds.IntersectsWith(closedWay.Bounds))
                {
                    feature.AddPolygon(closedWay);
                }
            }

            foreach (var relation in osmDataSubset.Relations)
            {
                try
                {
                    var openClosedPolylines = ExtractConsolidatedPolylinesFromRelation(relation);

                    foreach (var closedPolyline in openClosedPolylines.ClosedPolylines)
                    {
                        closedPolyline.OsmDataSource = osmData;

                        if (closedPolyline.Points.PointsCount > 0)
                        {
                            if (queryBounds == null || queryBounds.IntersectsWith(closedPolyline.Bounds))
                            {
                                feature.AddPolygon(closedPolyline);
                            }
                        }
                    }
                }
                catch (WaysToPolylinesConsolidatorException ex)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("FillAreaFeature.ExtractConsolidatedPolylinesFromRelation failed on relation {0}. Reason: {1}", relation.ObjectId, ex);
                    }
                }
            }
        }

        private void FillLineFeature(OsmDataSubset osmDataSubset, OsmFeature feature)
        {
            // The subset's own ways enter the graph with no bounds check here, while relation
            // member ways added afterwards are checked against the bounds.
            var graph = new OsmWaysGraph(osmDataSubset.Ways, false);
            feature.AddOsmWaysGraph(graph);

            foreach (var relation in osmDataSubset.Relations)
            {
                AddRelationsWaysToGraph(graph, relation);
            }
        }

        private void FillPointFeature(OsmDataSubset osmDataSubset, OsmFeature feature)
        {
            foreach (OsmNode node in osmDataSubset.Nodes)
            {
                // Points use an inside test rather than an intersection test, since a node has no
                // extent.
                if (queryBounds == null || queryBounds.IsInside(node.X, node.Y))
                {
                    feature.AddPoint(new OsmNodeAsFeaturePoint(node));
                }
            }
        }
    }
}
