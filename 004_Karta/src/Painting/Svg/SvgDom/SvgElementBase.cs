using Valtenor.Common;
using Valtenor.Geometry;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Base for all elements; subclasses supply their own bounds.
	/// </summary>
	public abstract class SvgElementBase : ISvgElement
	{
		private string id;
		private ISvgSvgElement owner;
		private ISvgRectElement viewport;

		public abstract Bounds2 CalculateBounds();

		#region ISvgElement Members

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public ISvgSvgElement Owner
		{
			get { return owner; }
			set { owner = value; }
		}

		public ISvgRectElement Viewport
		{
			get { return viewport; }
			set { viewport = value; }
		}

		public string ClipPath
		{
			get;
			set;
		}

		#endregion

		/// <summary>
		/// Copies the field in this SVG element to the specified clone.
		/// </summary>
		/// <param name="clone">The clone to copy fields to.</param>
		public virtual void CopyToClone(object clone)
		{
			SvgElementBase svgClone = (SvgElementBase)clone;

			svgClone.id = id;
			svgClone.owner = owner;
			if (viewport != null)
				svgClone.viewport = (ISvgRectElement)viewport.CloneDeep();
			svgClone.ClipPath = ClipPath;
		}
	}
}
