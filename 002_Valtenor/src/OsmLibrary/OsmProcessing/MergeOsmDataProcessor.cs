/*
 * Combines every database in the pipeline's "OsmDatabases" list into one new database and replaces
 * the list with a one-element array that holds it. Sources are merged in list order. From each,
 * nodes, ways and relations are copied, in that order, only if their id is not in the result yet,
 * so the first source to hold an id wins. Abort requests are checked before each source and
 * between the three object kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;

namespace Valtenor.OsmLibrary.OsmProcessing
{
  public class MergeOsmDataProcessor : IOsmDataProcessor
  {
    private readonly ITaskExecutionContext taskExecutionContext;

    public MergeOsmDataProcessor(ITaskExecutionContext taskExecutionContext)
    {
      this.taskExecutionContext = taskExecutionContext;
    }

    #region Implementation of IOsmDataProcessor

    public Pipeline Process(Pipeline input)
    {
      var databases = (IList<InMemoryOsmDatabase>)input.GetParameter("OsmDatabases");
      var output = Merge(databases);
      if (taskExecutionContext != null)
        taskExecutionContext.ReportActivity(TaskReportVerbosityLevel.None, "Merged OSM sources");
      var returnPipeline = (Pipeline)input.Clone();
      // A one-element array still satisfies the IList cast that later processors use on this
      // parameter.
      returnPipeline.SetParameter("OsmDatabases", new[] {output});
      return returnPipeline;
    }

    #endregion

    /// <summary>
    /// Starts from an empty database, so an empty input list gives an empty result rather than an
    /// error.
    /// </summary>
    private InMemoryOsmDatabase Merge(IList<InMemoryOsmDatabase> dataToMerge)
    {
      var mergeWith = new InMemoryOsmDatabase();
      for (int i = 0; i < dataToMerge.Count; i++)
      {
        var mergeFrom = dataToMerge[i];
        if (taskExecutionContext != null)
        {
          if (taskExecutionContext.ShouldAbort)
            throw new TaskAbortedException();
          taskExecutionContext.Write("Merging OSM source {0}/{1}...", i + 1, dataToMerge.Count);
        }
        Merge(mergeWith, mergeFrom);
      }
      return mergeWith;
    }

    private void Merge(IInMemoryOsmDataSource mergeWith, IOsmDataDirectAccess mergeFrom)
    {
      foreach (var node in mergeFrom.Nodes)
      {
        // Duplicate ids are skipped, not overwritten: if sources 1 and 2 both hold node 42, the
        // copy from source 1 stays.
        if (!mergeWith.HasNode(node.ObjectId))
          mergeWith.AddNode(node);
      }
      if ((taskExecutionContext != null) && taskExecutionContext.ShouldAbort)
        throw new TaskAbortedException();
      foreach (var way in mergeFrom.Ways)
      {
        if (!mergeWith.HasWay(way.ObjectId))
          mergeWith.AddWay(way);
      }
      if ((taskExecutionContext != null) && taskExecutionContext.ShouldAbort)
        throw new TaskAbortedException();
      foreach (var relation in mergeFrom.Relations)
      {
        if (!mergeWith.HasRelation(relation.ObjectId))
          mergeWith.AddRelation(relation);
      }
    }
  }
}
