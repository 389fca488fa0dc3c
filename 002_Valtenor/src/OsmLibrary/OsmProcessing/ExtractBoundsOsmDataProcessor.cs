/*
 * Copies from each OSM database in the pipeline's "OsmDatabases" list just the data that touches
 * at least one of the configured bounds, and puts the list of extracts, in the same order, on a
 * clone of the input pipeline. Process walks the databases in turn, checking for abort and
 * reporting progress, and builds each extract with ExtractOsmData. That method adds one bounding
 * box per bound, then nodes, then ways, then relations. The order matters: relations are picked by
 * looking up their members in the extract, so nodes and ways must already be there.
 */
using System;
using System.Collections.Generic;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Geometry;

namespace Valtenor.OsmLibrary.OsmProcessing
{
  public class ExtractBoundsOsmDataProcessor : IOsmDataProcessor
  {
    /// <summary>
    /// Areas to extract; an object is kept if it falls inside any one of them, so several bounds
    /// act as a union.
    /// </summary>
    private readonly IEnumerable<IGeometryBounds> bounds;
    private readonly ITaskExecutionContext taskExecutionContext;

    public ExtractBoundsOsmDataProcessor(IEnumerable<IGeometryBounds> bounds, ITaskExecutionContext taskExecutionContext)
    {
      this.bounds = bounds;
      this.taskExecutionContext = taskExecutionContext;
    }

    #region Implementation of IOsmDataProcessor

    public Pipeline Process(Pipeline input)
    {
      var databases = (IList<InMemoryOsmDatabase>)input.GetParameter("OsmDatabases");
      var returnData = new List<InMemoryOsmDatabase>();
      for (int i = 0; i < databases.Count; i++)
      {
        var inputData = databases[i];
        // The context is optional; with null, the loop runs without abort checks or progress text.
        if (taskExecutionContext != null)
        {
          if (taskExecutionContext.ShouldAbort)
            throw new TaskAbortedException();
          taskExecutionContext.Write("Extracting from OSM source {0}/{1}...", i + 1, databases.Count);
        }
        // Each source gets its own extract, so with three inputs the output also holds three
        // databases.
        var concreteExtract = ExtractOsmData(inputData);
        returnData.Add(concreteExtract);
      }
      if (taskExecutionContext != null)
        taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.None, "Extracted OSM sources");
      var returnPipeline = (Pipeline) input.Clone();
      returnPipeline.SetParameter("OsmDatabases", returnData);
      return returnPipeline;
    }

    #endregion

    private InMemoryOsmDatabase ExtractOsmData(IOsmDataDirectAndFastAccess osmData)
    {
      var extract = new InMemoryOsmDatabase();
      foreach (var bound in bounds)
        extract.AddBoundingBox(new OsmBoundingBox(bound.BoundingRectangle.Bounds, "Maperitive"));
      ExtractNodes(osmData, extract);
      ExtractWays(osmData, extract);
      ExtractRelations(osmData, extract);
      return extract;
    }

    private void ExtractWays(IOsmDataDirectAndFastAccess osmData, InMemoryOsmDatabase extract)
    {
      foreach (var way in osmData.Ways)
      {
        // A way is kept as soon as one of its nodes lies inside a bound. For nodes A (outside), B
        // (absent from the source) and C (inside), B is skipped, C matches, and the way is kept.
        bool isInside = false;
        foreach (var nodeId in way.Nodes)
        {
          if (osmData.HasNode(nodeId))
          {
            var node = osmData.GetNode(nodeId);
            foreach (var bound in bounds)
            {
              if (bound.IsInside(node.X, node.Y))
              {
                isInside = true;
                // This break leaves only the bounds loop; the check below also leaves the node
                // loop.
                break;
              }
            }
            if (isInside)
              break;
          }
        }
        if (isInside)
          extract.AddWayComplete(way, osmData);
      }
    }

    private void ExtractNodes(IOsmDataDirectAccess osmData, IOsmDataFastStorage extract)
    {
      // The break after the first matching bound adds a node once, even when it lies inside
      // several overlapping bounds.
      foreach (var node in osmData.Nodes)
      {
        foreach (var bound in bounds)
        {
          if (bound.IsInside(node.X, node.Y))
          {
            extract.AddNode(node);
            break;
          }
        }
      }
    }

    /// <summary>
    /// A relation is kept if a member node or way is already in the extract, or if it has any
    /// relation member at all; the member relation is not looked up. A relation with no members is
    /// never kept, and a member of any other reference type throws.
    /// </summary>
    private static void ExtractRelations(IOsmDataDirectAccess osmData, IInMemoryOsmDataSource extract)
    {
      foreach (var relation in osmData.Relations)
      {
        bool insert = false;
        foreach (var member in relation.EnumerateMembers())
        {
          switch (member.MemberReference.ReferenceType)
          {
            case OsmReferenceType.Node:
              if (extract.HasNode(member.MemberReference.ReferenceId))
                insert = true;
              break;
            case OsmReferenceType.Way:
              if (extract.HasWay(member.MemberReference.ReferenceId))
                insert = true;
              break;
            case OsmReferenceType.Relation:
              insert = true;
              break;
            default:
              throw new InvalidOperationException();
          }
          if (insert)
            break;
        }
        if (insert)
          extract.AddRelation(relation);
      }
    }
  }
}
