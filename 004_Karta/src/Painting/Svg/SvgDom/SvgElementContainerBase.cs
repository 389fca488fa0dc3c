using System.Collections.Generic;
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Base for elements that hold child elements (svg, g, symbol, defs, clipPath, pattern); the
	/// children are kept in drawing order.
	/// </summary>
	public abstract class SvgElementContainerBase : SvgStylableElementBase, ISvgElementContainer
	{
		private readonly List<ISvgElement> children = new List<ISvgElement>();

		#region ISvgElementContainer Members

		public IList<ISvgElement> Children
		{
			get { return children; }
		}

		public void AddChildElement(ISvgElement child)
		{
			InsertChildElement(children.Count, child);
		}

		/// <summary>
		/// A child built from SvgElementBase gets the svg element owning this container as its
		/// owner (this container itself when it is the svg element).
		/// </summary>
		public void InsertChildElement(int index, ISvgElement child)
		{
			children.Insert(index, child);

			SvgElementBase childElement = child as SvgElementBase;
			if (childElement != null)
			{
				ISvgSvgElement svgElement = this as ISvgSvgElement;
				childElement.Owner = svgElement ?? Owner;
			}
		}

		#endregion

		/// <summary>
		/// The union of the children's bounds; children that report no bounds are skipped, so a
		/// container with none of them returns an unset Bounds2.
		/// </summary>
		public override Bounds2 CalculateBounds()
		{
			Bounds2 bounds = new Bounds2();

			foreach (ISvgElement child in children)
			{
				Bounds2 childBounds = child.CalculateBounds();
				if (childBounds != null)
				{
					bounds.ExtendWith(childBounds);
				}
			}

			return bounds;
		}
	}
}
