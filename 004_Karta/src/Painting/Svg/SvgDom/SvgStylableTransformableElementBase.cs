/*
 * Keeps an element's transform entries as an ordered list that the Add methods append to: rotate
 * takes one number, scale and translate take two. CopyToClone gives a clone its own list of
 * deep-copied entries, so clone and original can be changed independently.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// A stylable element with a transform list; transforms are applied in the order they were
	/// added, as in the SVG transform attribute.
	/// </summary>
	public abstract class SvgStylableTransformableElementBase : SvgStylableElementBase, ISvgTransformable
	{
		private List<ISvgTransformation> transformations = new List<ISvgTransformation>();

		#region ISvgTransformable Members

		/// <summary>
		/// Returns the live list, not a copy, so adding to or removing from it changes this element
		/// directly.
		/// </summary>
		public IList<ISvgTransformation> Transformations
		{
			get { return transformations; }
		}

		public void AddRotate(double angle)
		{
			transformations.Add(new SvgTransformation("rotate", angle));
		}

		public void AddScale(double sx, double sy)
		{
			transformations.Add(new SvgTransformation("scale", sx, sy));
		}

		public void AddTranslate(double tx, double ty)
		{
			transformations.Add(new SvgTransformation("translate", tx, ty));
		}

		#endregion

		#region IDeepCloneable Members

		[SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "clone")]
		public override void CopyToClone(object clone)
		{
			base.CopyToClone(clone);

			SvgStylableTransformableElementBase svgClone = (SvgStylableTransformableElementBase)clone;
			// Replaces whatever list the clone already had with a fresh one of deep copies, so
			// editing a transform on the clone leaves the original's entries untouched.
			svgClone.transformations = new List<ISvgTransformation>();
			foreach (ISvgTransformation transformation in transformations)
				svgClone.transformations.Add((ISvgTransformation)transformation.CloneDeep());
		}

		#endregion
	}
}
