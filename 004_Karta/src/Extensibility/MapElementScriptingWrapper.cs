/*
 * Extends the tagged-object script wrapper with lower-case properties that describe a map feature
 * element: its geometry kind, id, length, the tag sets of a multi-tagged object, and a readable
 * dump. Id, length and ToString read from the element's FeatureElementInfo, which ElementInfo
 * fetches lazily and caches. When the wrapped object is not a feature element, they fall back to 0
 * or to the wrapped object's own ToString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Valtenor.OsmLibrary;
using Valtenor.OsmLibrary.Features;

namespace Karta.Extensibility
{
  public class MapElementScriptingWrapper : TaggedObjectScriptingWrapper
  {
    /// <summary>
    /// Cache for ElementInfo; it stays null for objects that are not feature elements.
    /// </summary>
    private FeatureElementInfo elementInfo;

    public MapElementScriptingWrapper(ITaggedObject wrappedObject) : base(wrappedObject)
    {
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "id")]
    public int id
    {
      get
      {
        var elementInfo = this.ElementInfo;
        // Only an Id boxed as int is returned; any other id type, or missing element info, gives
        // 0.
        if (elementInfo != null && elementInfo.Id is int)
        {
          return (int)elementInfo.Id;
        }
        return 0;
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "is")]
    public bool isArea
    {
      get
      {
        return (this.WrappedObject is IFeaturePolygonElement);
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "is")]
    public bool isLine
    {
      get
      {
        return (this.WrappedObject is IFeaturePolylineElement);
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "is")]
    public bool isPoint
    {
      get
      {
        return (this.WrappedObject is IFeaturePointElement);
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "is")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Multi")]
    public bool isMultiTagged
    {
      get
      {
        return (this.WrappedObject is IMultiTaggedObject);
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "length")]
    public double length
    {
      get
      {
        var elementInfo = this.ElementInfo;

        // Missing info or a missing "length" property yields 0. A stored value must unbox as
        // double, or the cast throws.
        if (elementInfo == null) return 0;

        if (elementInfo.Properties.ContainsKey("length"))
        {
          return (double)elementInfo.Properties["length"];
        }

        return 0;
      }
    }

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "tag")]
    public IList<TaggedObjectScriptingWrapper> tagSets
    {
      get
      {
        // A multi-tagged object gives one wrapper per occurrence; any other object gives a
        // one-item list holding this wrapper. A new list is built on each access.
        var multiTaggedObject = this.WrappedObject as IMultiTaggedObject;
        var list = new List<TaggedObjectScriptingWrapper>();
        if (multiTaggedObject != null)
        {
          foreach (var occurrence in multiTaggedObject.ListOccurrences())
          {
            list.Add(new TaggedObjectScriptingWrapper(occurrence));
          }
        }
        else
        {
          list.Add(this);
        }
        return list;
      }
    }

    #region Overrides of Object

    public override string ToString()
    {
      var elementInfo = this.ElementInfo;
      if (elementInfo != null)
      {
        StringBuilder resultBuilder = new StringBuilder();
        resultBuilder.AppendFormat("{0} (id={1}) tags:(", elementInfo.FeatureType, elementInfo.Id);
        // The separator starts null, which AppendFormat renders as empty, so only items after the
        // first get a comma. For example: "Way (id=5) tags:('a'='1','b'='2')
        // properties:(length=3.5)".
        string tagSeparator = null;
        foreach (var keyAndValue in elementInfo.EnumerateTagsSorted())
        {
          resultBuilder.AppendFormat("{2}'{0}'='{1}'", keyAndValue.Key, keyAndValue.Value, tagSeparator);
          tagSeparator = ",";
        }
        resultBuilder.Append(") properties:(");
        tagSeparator = null;
        foreach (var keyAndValue in elementInfo.Properties)
        {
          resultBuilder.AppendFormat("{2}{0}={1}", keyAndValue.Key, keyAndValue.Value, tagSeparator);
          tagSeparator = ",";
        }
        resultBuilder.Append(")");
        return resultBuilder.ToString();
      }
      return this.WrappedObject.ToString();
    }

    #endregion

    private FeatureElementInfo ElementInfo
    {
      get
      {
        // A null result is not cached, so an element whose ElementInfo is null is asked again on
        // every access.
        if (this.elementInfo == null)
        {
          var featureElement = this.WrappedObject as IFeatureElement;
          if (featureElement != null)
          {
            this.elementInfo = featureElement.ElementInfo;
          }
        }
        return this.elementInfo;
      }
    }
  }
}
