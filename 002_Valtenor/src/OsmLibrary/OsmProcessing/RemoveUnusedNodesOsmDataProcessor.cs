/*
 * Prunes each in-memory OSM database in the pipeline's "OsmDatabases" list of nodes that nothing
 * references and that carry no tags. Process walks the databases in order and calls ReportActivity
 * before each one, so an abort request is honored between databases. Filter then prunes in three
 * passes: it gathers every node ID used by a way or named as a node member of a relation, picks
 * the untagged nodes outside that set, and removes them. The same pipeline object is returned,
 * with its databases changed in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Wintellect.PowerCollections;

namespace Valtenor.OsmLibrary.OsmProcessing
{
    public class RemoveUnusedNodesOsmDataProcessor : IOsmDataProcessor
    {
        private readonly ITaskExecutionContext taskExecutionContext;

        public RemoveUnusedNodesOsmDataProcessor(ITaskExecutionContext taskExecutionContext)
        {
            this.taskExecutionContext = taskExecutionContext;
        }

        public Pipeline Process(Pipeline input)
        {
            IList<InMemoryOsmDatabase> osmDatabases = (IList<InMemoryOsmDatabase>)input.GetParameter("OsmDatabases");

            for (int i = 0; i < osmDatabases.Count; i++)
            {
                // Runs before each database, so an abort stops work between databases but never
                // partway through Filter.
                ReportActivity(i, osmDatabases.Count);
                Filter(osmDatabases[i]);
            }

            return input;
        }

        private void ReportActivity(int index, int totalCount)
        {
            if (taskExecutionContext != null)
            {
                if (taskExecutionContext.ShouldAbort)
                {
                    throw new TaskAbortedException();
                }

                // With several sources the progress line carries a one-based counter, so index 0
                // of 3 prints (1/3); a lone source only gets a debug-level message.
                if (totalCount > 1)
                {
                    taskExecutionContext.Write("Removing unused nodes from OSM data source ({0}/{1})...", index + 1, totalCount);
                }
                else
                {
                    taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.Debug, "Removing unnecessary nodes from OSM data...");
                }
            }
        }

        private void Filter(InMemoryOsmDatabase osmDatabase)
        {
            Set<long> nodesInAnyWay = new Set<long>();
            foreach (OsmWay way in osmDatabase.Ways)
            {
                foreach (var nodeId in way.Nodes)
                {
                    nodesInAnyWay.Add(nodeId);
                }
            }

            foreach (var relation in osmDatabase.Relations)
            {
                foreach (var member in relation.EnumerateMembers())
                {
                    if (member.MemberReference.ReferenceType == OsmReferenceType.Node)
                    {
                        nodesInAnyWay.Add(member.MemberReference.ReferenceId);
                    }
                }
            }

            // Removal targets are collected first and removed in a separate loop, so
            // osmDatabase.Nodes is not changed while it is being enumerated.
            Set<long> nodesToRemove = new Set<long>();
            foreach (OsmNode node in osmDatabase.Nodes)
            {
                // if node is not in any way and has no tags, remove it
                if (!nodesInAnyWay.Contains(node.ObjectId))
                {
                    // A null tag array and an empty one both count as untagged; a tagged node is
                    // kept even when nothing refers to it.
                    if (node.Tags == null || node.Tags.Length == 0)
                    {
                        nodesToRemove.Add(node.ObjectId);
                    }
                }
            }

            nodesInAnyWay.Clear();

            int removalCount = 0;
            foreach (var nodeId in nodesToRemove)
            {
                osmDatabase.RemoveNode(nodeId);
                // Each ID is counted once, since the set holds no duplicates.
                removalCount++;
            }

            if (taskExecutionContext != null)
            {
                taskExecutionContext.Write("Removed {0} unused nodes", removalCount);
            }
        }
    }
}
