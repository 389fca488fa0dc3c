/*
 * Signals that a wiki page provider could not deliver its page; the constructors follow the usual
 * exception pattern, the protected one restoring an instance during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Valtenor.OsmLibrary.OsmWiki
{
  /// <summary>
  /// Thrown when a wiki page cannot be loaded.
  /// </summary>
  [Serializable]
  public class OsmWikiPageLoadException : Exception
  {
    public OsmWikiPageLoadException()
    {
    }

    public OsmWikiPageLoadException(String message) : base(message)
    {
    }

    public OsmWikiPageLoadException(String message, Exception innerException) : base(message, innerException)
    {
    }

    protected OsmWikiPageLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
