/*
 * Passes bulk-inserted OSM bounding boxes, nodes, notes, relations and ways on to an in-memory
 * database. Nodes, notes, relations and ways are each added under their own lock, so calls adding
 * the same kind run one at a time while different kinds can run in parallel. Disposing only sets a
 * flag.
 */
using System;
using log4net;

namespace Valtenor.OsmLibrary
{
  /// <summary>
  /// Insert session into MemoryOsmDatabase.
  /// </summary>
  public class InMemoryThreadSafeBulkInsertSession : IOsmDataBulkInsertSession
  {
    // Data members
    private bool disposed;
    private readonly InMemoryOsmDatabase osmDatabase;
    /// <summary>
    /// String literals are interned, so every session instance locks these same four objects, and
    /// adds of one kind are serialized across all sessions.
    /// </summary>
    private string nodeLock = "nodeLock";
    private string noteLock = "noteLock";
    private string wayLock = "wayLock";
    private string relationLock = "relationLock";

    public InMemoryThreadSafeBulkInsertSession(InMemoryOsmDatabase osmDatabase)
    {
      this.osmDatabase = osmDatabase;
    }

    #region IOsmDataBulkInsertSession Members

    public void AddBoundingBox(OsmBoundingBox box)
    {
      // Takes no lock, unlike the other adds.
      osmDatabase.AddBoundingBox(box);
    }

    public void AddNode(OsmNode node)
    {
      lock (nodeLock)
      {
        osmDatabase.AddNode(node);
      }
    }

    public void AddNote(string noteType, string note)
    {
      lock (noteLock)
      {
        osmDatabase.AddNote(noteType, note);
      }
    }

    public void AddRelation(OsmRelation relation)
    {
      lock (relationLock)
      {
        osmDatabase.AddRelation(relation);
      }
    }

    public void AddWay(OsmWay way)
    {
      lock (wayLock)
      {
        osmDatabase.AddWay(way);
      }
    }

    #endregion

    #region IDisposable members

    /// <summary>
    /// Implements the Dispose pattern
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Marks the session as disposed.
    /// </summary>
    /// <param name="disposing">True if releasing managed resources.</param>
    protected virtual void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls a no-op; nothing is released.
      if (!disposed)
      {
        disposed = true;
      }
    }
    #endregion
  }
}
