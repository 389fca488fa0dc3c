using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Valtenor.Geometry.Visualization
{
	/// <summary>
	/// A step-by-step record of geometry (points, lines, rays, labels and comments) in named
	/// layers, with named relations between elements, for watching an algorithm at work. Each
	/// element remembers the step it was added in; the current layer and the next name apply to
	/// the elements added next.
	/// </summary>
	public class GeometrySpace : IGeometrySpace
	{
		private readonly List<IGeometryElement> elements = new List<IGeometryElement>();
		private readonly List<KeyValuePair<string, GeometryStyle>> layers = new List<KeyValuePair<string, GeometryStyle>>();
		private readonly List<GeometrySpaceRelationship> relations = new List<GeometrySpaceRelationship>();
		private int currentStep;
		private string currentLayer;
		private string nextName;
		private IGeometryElement lastElement;

		public bool IsEmpty
		{
			get { return elements.Count == 0; }
		}

		/// <summary>
		/// Clears the elements, layers and relations and goes back to step 0.
		/// </summary>
		public void Initialize()
		{
			elements.Clear();
			layers.Clear();
			relations.Clear();
			currentStep = 0;
			currentLayer = null;
			nextName = null;
			lastElement = null;
		}

		public CommentElement AddComment(string comment)
		{
			return Add(new CommentElement(comment));
		}

		public CommentElement AddComment(string commentFormat, params object[] args)
		{
			return AddComment(string.Format(CultureInfo.InvariantCulture, commentFormat, args));
		}

		public LabelElement AddLabel(string label, IPointF2 location)
		{
			return Add(new LabelElement(label, location));
		}

		/// <summary>
		/// Adds the layer or replaces the style of an existing one.
		/// </summary>
		public IGeometrySpace AddLayer(string layerName, GeometryStyle style)
		{
			int index = layers.FindIndex(l => l.Key == layerName);
			KeyValuePair<string, GeometryStyle> layer = new KeyValuePair<string, GeometryStyle>(layerName, style);
			if (index >= 0)
				layers[index] = layer;
			else
				layers.Add(layer);
			return this;
		}

		public PolylineElement AddLine(IPointF2 point1, IPointF2 point2)
		{
			return AddPolyline(new[] { point1, point2 });
		}

		public PointElement AddPoint(IPointF2 point, float size)
		{
			return Add(new PointElement(point, size));
		}

		public PolylineElement AddPolyline(IEnumerable<IPointF2> points)
		{
			return Add(new PolylineElement(points));
		}

		public RayElement AddRay(Ray ray, float length)
		{
			return Add(new RayElement(ray, length));
		}

		/// <summary>
		/// Relates two elements given by their names.
		/// </summary>
		/// <exception cref="KeyNotFoundException">There is no element of one of the names.</exception>
		public IGeometrySpace AddRelation(string relationshipName, string source, string target)
		{
			relations.Add(new GeometrySpaceRelationship(relationshipName, GetElement(source), GetElement(target)));
			return this;
		}

		public IEnumerable<IGeometryElement> EnumerateElements()
		{
			return elements;
		}

		public IEnumerable<IGeometryElement> EnumerateElements(Predicate<IGeometryElement> predicate)
		{
			return elements.Where(e => predicate(e));
		}

		public IEnumerable<KeyValuePair<string, GeometryStyle>> EnumerateLayers()
		{
			return layers;
		}

		public IEnumerable<GeometrySpaceRelationship> EnumerateRelations()
		{
			return relations;
		}

		/// <summary>
		/// The first element matching the predicate, or null.
		/// </summary>
		public IGeometryElement FindElement(Predicate<IGeometryElement> predicate)
		{
			return elements.Find(predicate);
		}

		/// <summary>
		/// The first point element at the point, or null.
		/// </summary>
		public PointElement FindPoint(IPointF2 point)
		{
			return (PointElement)elements.Find(e => e is PointElement && ((PointElement)e).Point.Equals(point));
		}

		/// <exception cref="KeyNotFoundException">There is no element of the name.</exception>
		public IGeometryElement GetElement(string elementName)
		{
			IGeometryElement element = elements.Find(e => e.ElementName == elementName);
			if (element == null)
				throw new KeyNotFoundException(string.Format(CultureInfo.InvariantCulture, "There is no element '{0}'.", elementName));
			return element;
		}

		/// <summary>
		/// The style of the layer; the default style for an unknown layer or none.
		/// </summary>
		public GeometryStyle GetStyle(string layerName)
		{
			foreach (KeyValuePair<string, GeometryStyle> layer in layers)
			{
				if (layer.Key == layerName)
					return layer.Value;
			}
			return new GeometryStyle();
		}

		public IGeometrySpace IncrementStep()
		{
			currentStep++;
			return this;
		}

		public void MoveToStep(int step)
		{
			currentStep = step;
		}

		/// <summary>
		/// Relates the element added last to the named element.
		/// </summary>
		/// <exception cref="InvalidOperationException">No element has been added yet.</exception>
		public IGeometrySpace RelateTo(string elementName, string relationshipName)
		{
			if (lastElement == null)
				throw new InvalidOperationException("No element has been added to relate.");
			relations.Add(new GeometrySpaceRelationship(relationshipName, lastElement, GetElement(elementName)));
			return this;
		}

		public IGeometrySpace SetLayer(string layerName)
		{
			currentLayer = layerName;
			return this;
		}

		public IGeometrySpace SetNextName(string name)
		{
			nextName = name;
			return this;
		}

		public IGeometrySpace SetNextName(string format, params object[] args)
		{
			return SetNextName(string.Format(CultureInfo.InvariantCulture, format, args));
		}

		private T Add<T>(T element) where T : IGeometryElement
		{
			element.ElementName = nextName;
			element.Layer = currentLayer;
			element.CreatedTime = currentStep;
			nextName = null;
			elements.Add(element);
			lastElement = element;
			return element;
		}
	}
}
