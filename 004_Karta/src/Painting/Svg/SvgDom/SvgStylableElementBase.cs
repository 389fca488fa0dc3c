/*
 * Adds a class name, a CSS style, a title and a description to the base SVG element. It also
 * extends the clone copy so that clones carry the class and style.
 */
using Valtenor.Geometry;
using System.Diagnostics.CodeAnalysis;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// A common ISvgStylable implementation.
	/// </summary>
	public abstract class SvgStylableElementBase : SvgElementBase, ISvgStylable
	{
		private string className;
		private ICssStyleDeclaration style;

		#region ISvgStylable Members

		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		public ICssStyleDeclaration Style
		{
			get { return style; }
			set { style = value; }
		}

	    public ISvgTitleElement Title { get; set; }

		public ISvgDescElement Description { get; set; }

		#endregion

		#region IDeepCloneable Members

		[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "clone")]
		public override void CopyToClone(object clone)
		{
			// The base copy runs first for id, owner, viewport and clip path; the cast below
			// throws if the clone is not a stylable element.
			base.CopyToClone(clone);

			SvgStylableElementBase svgClone = (SvgStylableElementBase)clone;

			svgClone.className = className;
			// The style is deep-cloned so edits to the clone's style leave the original alone; a
			// null style is not copied, and Title and Description are not copied here.
			if (style != null)
				svgClone.style = (ICssStyleDeclaration)style.CloneDeep();
		}

		#endregion
	}
}
