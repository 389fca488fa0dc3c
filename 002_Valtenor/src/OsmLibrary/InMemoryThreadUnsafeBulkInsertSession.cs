/*
 * Passes bulk-inserted OSM bounding boxes, nodes, notes, relations and ways straight on to an
 * in-memory database and adds no synchronization of its own. Disposing only sets a flag.
 */
using System;
using log4net;

namespace Valtenor.OsmLibrary
{
  /// <summary>
  /// Insert session into MemoryOsmDatabase.
  /// </summary>
  public class InMemoryThreadUnsafeBulkInsertSession : IOsmDataBulkInsertSession
  {
    // Data members
    private bool disposed;
    private readonly InMemoryOsmDatabase osmDatabase;

    public InMemoryThreadUnsafeBulkInsertSession(InMemoryOsmDatabase osmDatabase)
    {
      this.osmDatabase = osmDatabase;
    }

    #region IOsmDataBulkInsertSession Members

    public void AddBoundingBox(OsmBoundingBox box)
    {
      osmDatabase.AddBoundingBox(box);
    }

    public void AddNode(OsmNode node)
    {
      // Unlike the locked session, no lock is taken here, so concurrent calls reach the database
      // unguarded.
      osmDatabase.AddNode(node);
    }

    public void AddNote(string noteType, string note)
    {
      osmDatabase.AddNote(noteType, note);
    }

    public void AddRelation(OsmRelation relation)
    {
      osmDatabase.AddRelation(relation);
    }

    public void AddWay(OsmWay way)
    {
      osmDatabase.AddWay(way);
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
      // Only flips the flag; the add methods do not check it and still reach the database
      // afterwards.
      if (!disposed)
      {
        disposed = true;
      }
    }
    #endregion
  }
}
