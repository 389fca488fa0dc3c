/*
 * Wraps an ITaggedObject for scripts, offering tag lookup through the indexer or tag() and a
 * presence test through hasTag. Subclasses reach the wrapped object through WrappedObject.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;

namespace Karta.Extensibility
{
  public class TaggedObjectScriptingWrapper
  {
    private readonly ITaggedObject wrappedObject;

    public TaggedObjectScriptingWrapper(ITaggedObject wrappedObject)
    {
      this.wrappedObject = wrappedObject;
    }

    public string this[string tagName]
    {
      get
      {
        // A missing tag yields an empty string rather than null, so scripts need hasTag to tell a
        // missing tag from an empty value.
        if (this.wrappedObject.HasTag(tagName))
        {
          return this.wrappedObject.GetTagValue(tagName);
        }
        return String.Empty;
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "has")]
    public bool hasTag(string tagName)
    {
      return this.wrappedObject.HasTag(tagName);
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "tag")]
    public string tag(string tagName)
    {
      if (this.wrappedObject.HasTag(tagName))
      {
        return this.wrappedObject.GetTagValue(tagName);
      }
      return String.Empty;
    }

    /// <summary>
    /// Exposed to subclasses so they can test the concrete type of the wrapped object.
    /// </summary>
    protected ITaggedObject WrappedObject
    {
      get { return this.wrappedObject; }
    }
  }
}
