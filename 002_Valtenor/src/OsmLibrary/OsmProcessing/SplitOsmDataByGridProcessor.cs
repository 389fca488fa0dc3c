/*
 * Cuts each in-memory OSM database into square grid cells of a fixed size, each cell becoming its
 * own in-memory database, and hands the flat list of cells from all sources to later steps. For
 * each source, Split runs three passes that must stay in this order: nodes go to the cell holding
 * their position, ways go to every cell their segments span together with all their nodes, and
 * relations go to every cell that already holds one of their node or way members. The dictionary
 * keyed by cell index is the state the passes share, and GetDataCell creates cells on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;
using Wintellect.PowerCollections;

namespace Valtenor.OsmLibrary.OsmProcessing
{
    public class SplitOsmDataByGridProcessor : IOsmDataProcessor
    {
        private readonly double gridSize;
        private readonly ITaskExecutionContext taskExecutionContext;

        public SplitOsmDataByGridProcessor(double gridSize, ITaskExecutionContext taskExecutionContext)
        {
            this.gridSize = gridSize;
            this.taskExecutionContext = taskExecutionContext;
        }

        public Pipeline Process(Pipeline input)
        {
            IList<InMemoryOsmDatabase> editables = (IList<InMemoryOsmDatabase>)input.GetParameter("OsmDatabases");
            List<InMemoryOsmDatabase> dataSplits = new List<InMemoryOsmDatabase>();

            for (int i = 0; i < editables.Count; i++)
            {
                InMemoryOsmDatabase editable = editables[i];

                if (taskExecutionContext != null)
                {
                    if (taskExecutionContext.ShouldAbort)
                    {
                        throw new TaskAbortedException();
                    }

                    taskExecutionContext.Write("Splitting OSM source {0}/{1}...", i + 1, editables.Count);
                }

                IEnumerable<InMemoryOsmDatabase> splits = Split(editable);
                dataSplits.AddRange(splits);
            }

            if (taskExecutionContext != null)
            {
                taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.Debug, "Split OSM sources");
            }

            // The split list and the grid size are set on a clone rather than on input;
            // SaveSplitOsmDataProcessor reads both back.
            Pipeline result = (Pipeline)input.Clone();
            result.SetParameter("OsmDatabases", dataSplits);
            result.SetParameter("GridSize", gridSize);

            return result;
        }

        /// <summary>
        /// Splits the given data into grid cells.
        /// </summary>
        /// <param name="osmData"></param>
        /// <returns></returns>
        private IEnumerable<InMemoryOsmDatabase> Split(IOsmDataDirectAndFastAccess osmData)
        {
            // A fresh dictionary per source means two sources produce separate databases for the
            // same grid index, and all of them end up in the output list.
            Dictionary<Point2<int>, InMemoryOsmDatabase> splits = new Dictionary<Point2<int>, InMemoryOsmDatabase>();

            SplitNodes(osmData, splits);

            SplitWays(osmData, splits);

            SplitRelations(osmData, splits);

            return splits.Values;
        }

        /// <summary>
        /// Splits the nodes into data cells according to their position in the grid.
        /// </summary>
        /// <param name="osmData"><see cref="IOsmDataDirectAccess">OSM data</see> to be split into grid cells.</param>
        /// <param name="splits"></param>
        private void SplitNodes(IOsmDataDirectAccess osmData, IDictionary<Point2<int>, InMemoryOsmDatabase> splits)
        {
            // split nodes into data cells, so that they can be added to ways later

            foreach (OsmNode node in osmData.Nodes)
            {
                // Here a node lands in exactly one cell, even if ways later copy it into others.
                int xGrid = CalculateGridCell(node.X, gridSize);
                int yGrid = CalculateGridCell(node.Y, gridSize);

                InMemoryOsmDatabase cell = GetDataCell(splits, xGrid, yGrid);
                cell.AddNode(node);
            }
        }

        /// <summary>
        /// Splits the <see cref="OsmWay">ways</see> into data cells depending on their nodes.
        /// </summary>
        /// <param name="osmData"></param>
        /// <param name="splits"></param>
        private void SplitWays(IOsmDataDirectAndFastAccess osmData, IDictionary<Point2<int>, InMemoryOsmDatabase> splits)
        {
            // One set is reused and cleared for each way, so a cell reached by several segments of
            // the same way is listed once.
            Set<Point2<int>> gridCellsCrossedByThisWay = new Set<Point2<int>>();

            // for each way add nodes in that way to a different data cell, if that node is not
            // in that data cell yet
            foreach (OsmWay way in osmData.Ways)
            {
                gridCellsCrossedByThisWay.Clear();

                // Each step treats a pair of consecutive nodes as a segment; a way with fewer than
                // two nodes runs no step, marks no cell and so is left out of every split.
                for (int i = 0; i < way.NodesCount - 1; i++)
                {
                    long nodeAId = way.Nodes[i];
                    OsmNode nodeA = osmData.GetNode(nodeAId);
                    long nodeBId = way.Nodes[i + 1];
                    OsmNode nodeB = osmData.GetNode(nodeBId);

                    int nodeAx = CalculateGridCell(nodeA.X, gridSize);
                    int nodeAy = CalculateGridCell(nodeA.Y, gridSize);
                    int nodeBx = CalculateGridCell(nodeB.X, gridSize);
                    int nodeBy = CalculateGridCell(nodeB.Y, gridSize);

                    // After ordering, the loops cover the full rectangle of cells between the two
                    // end cells: end cells (2, 0) and (0, 1) become x 0..2 and y 0..1, six cells,
                    // which can include cells the segment itself does not pass through.
                    Order(ref nodeAx, ref nodeBx);
                    Order(ref nodeAy, ref nodeBy);

                    for (int y = nodeAy; y <= nodeBy; y++)
                    {
                        for (int x = nodeAx; x <= nodeBx; x++)
                        {
                            gridCellsCrossedByThisWay.Add(new Point2<int>(x, y));
                        }
                    }
                }

                // Every marked cell receives the whole way, so a way crossing cell borders is
                // stored complete in each of those cells.
                foreach (Point2<int> dataCell in gridCellsCrossedByThisWay)
                {
                    AddWayAndNodesToCell(osmData, splits, dataCell, way);
                }
            }
        }

        private void SplitRelations(IOsmDataDirectAccess osmData, IDictionary<Point2<int>, InMemoryOsmDatabase> splits)
        {
            // This pass has to follow SplitWays, because the membership tests below only see nodes
            // and ways already placed in cells.
            Set<Point2<int>> gridCellsCrossedByThisRelation = new Set<Point2<int>>();

            foreach (OsmRelation relation in osmData.Relations)
            {
                gridCellsCrossedByThisRelation.Clear();

                foreach (OsmRelationMember member in relation.EnumerateMembers())
                {
                    switch (member.MemberReference.ReferenceType)
                    {
                        case OsmReferenceType.Node:
                            // Marks each cell holding the node, including cells where a way copied
                            // it in.
                            MarkCellsWhichHaveThisNode(splits, member.MemberReference.ReferenceId, gridCellsCrossedByThisRelation);
                            break;
                        case OsmReferenceType.Way:
                            MarkCellsWhichHaveThisWay(splits, member.MemberReference.ReferenceId, gridCellsCrossedByThisRelation);
                            break;
                        case OsmReferenceType.Relation:
                            // for relations we cannot check if individual relations in the set
                            // contain child relations so just add the relation to all cells
                            MarkAllCells(splits, gridCellsCrossedByThisRelation);
                            // no need to check any more relations
                            break;
                        default:
                            throw new InvalidOperationException();
                    }

                    // once we mark the cells for a child relation we can skip checking if the
                    // rest of the members are in any cell (ie skip the rest of relations)
                    if (member.MemberReference.ReferenceType == OsmReferenceType.Relation)
                    {
                        break;
                    }
                }

                // A relation with no members, or whose members lie in no cell, marks nothing and
                // is added to no cell.
                AddRelationToMarkedCells(splits, relation, gridCellsCrossedByThisRelation);
            }
        }

        private static void MarkCellsWhichHaveThisWay(IDictionary<Point2<int>, InMemoryOsmDatabase> splits, long wayId, Set<Point2<int>> cellsToHaveRelation)
        {
            // Linear scan over every cell of the current source; node members are looked up the
            // same way below.
            foreach (var cell in splits)
            {
                if (cell.Value.HasWay(wayId))
                {
                    cellsToHaveRelation.Add(cell.Key);
                }
            }
        }

        private static void MarkCellsWhichHaveThisNode(IDictionary<Point2<int>, InMemoryOsmDatabase> splits, long nodeId, Set<Point2<int>> cellsToHaveRelation)
        {
            foreach (var cell in splits)
            {
                if (cell.Value.HasNode(nodeId))
                {
                    cellsToHaveRelation.Add(cell.Key);
                }
            }
        }

        /// <summary>
        /// Marks all cells for a relation which has a child relation.
        /// </summary>
        /// <param name="splits"></param>
        /// <param name="cellsToHaveRelation"></param>
        private static void MarkAllCells(IDictionary<Point2<int>, InMemoryOsmDatabase> splits, Set<Point2<int>> cellsToHaveRelation)
        {
            // Only cells already created for this source are marked, which after SplitNodes and
            // SplitWays is every cell this source will get.
            foreach (var cell in splits)
            {
                cellsToHaveRelation.Add(cell.Key);
            }
        }

        private void AddRelationToMarkedCells(IDictionary<Point2<int>, InMemoryOsmDatabase> splits, OsmRelation relation, IEnumerable<Point2<int>> cellsToHaveRelation)
        {
            foreach (var gridCell in cellsToHaveRelation)
            {
                // Every marked key came from splits, so this finds an existing cell and creates
                // none; HasRelation keeps the relation from being added to a cell twice.
                InMemoryOsmDatabase cell = GetDataCell(splits, gridCell.X, gridCell.Y);
                if (!cell.HasRelation(relation.ObjectId))
                {
                    cell.AddRelation(relation);
                }
            }
        }

        private static int CalculateGridCell(double coordinate, double gridSize)
        {
            // Floor rounds toward negative infinity, so with grid size 0.5 the coordinate 1.2
            // gives 2 and -0.3 gives -1 rather than 0.
            return (int)(Math.Floor(coordinate / gridSize));
        }

        private void AddWayAndNodesToCell(IOsmDataFastAccess osmData, IDictionary<Point2<int>, InMemoryOsmDatabase> splits, Point2<int> cell, OsmWay way)
        {
            InMemoryOsmDatabase cellData = GetDataCell(splits, cell.X, cell.Y);

            // All of the way's nodes are added, including those outside this cell, so the way
            // stays complete; HasNode skips nodes already placed by SplitNodes or by another way.
            foreach (long nodeId in way.Nodes)
            {
                if (!cellData.HasNode(nodeId))
                {
                    OsmNode node = osmData.GetNode(nodeId);
                    cellData.AddNode(node);
                }
            }

            if (!cellData.HasWay(way.ObjectId))
            {
                cellData.AddWay(way);
            }
        }

        /// <summary>
        /// Gets the data cell classified by grids.
        /// </summary>
        /// <param name="splits"></param>
        /// <param name="xGrid"></param>
        /// <param name="yGrid"></param>
        /// <returns></returns>
        private InMemoryOsmDatabase GetDataCell(IDictionary<Point2<int>, InMemoryOsmDatabase> splits, int xGrid, int yGrid)
        {
            Point2<int> gridCell = new Point2<int>(xGrid, yGrid);

            // Cells are created on first request, tagged with their grid index for the save step,
            // and given a box from the cell's corners: index (2, -1) with grid size 0.5 yields
            // 1.0, -0.5, 1.5 and 0.0.
            if (!splits.ContainsKey(gridCell))
            {
                InMemoryOsmDatabase cell = new InMemoryOsmDatabase();
                cell.Tag = gridCell;
                Bounds2 bounds = new Bounds2(xGrid * gridSize, yGrid * gridSize, (xGrid + 1) * gridSize, (yGrid + 1) * gridSize);
                cell.AddBoundingBox(new OsmBoundingBox(bounds, "Maperitive"));
                splits.Add(gridCell, cell);
            }

            return splits[gridCell];
        }

        private static void Order(ref int a, ref int b)
        {
            // Swaps the pair so that a <= b, letting the cell loops in SplitWays count upward
            // whichever end of the segment is further along.
            if (a <= b)
            {
                return;
            }

            int t = a;
            a = b;
            b = t;
        }
    }
}
