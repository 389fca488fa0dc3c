using System;
using Valtenor.Common;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Encapsulates an SVG unit measure of length.
	/// </summary>
	public class SvgUnit : IDeepCloneable
	{
		/// <summary>
		/// The string is kept as it is, with no check, and ToString returns it unchanged.
		/// </summary>
		public SvgUnit(string unit)
		{
			Unit = unit;
		}

		/// <summary>
		/// Gets or sets the length unit.
		/// </summary>
		public string Unit
		{
			get;
			set;
		}

		#region Object overloads

		public override string ToString()
		{
			return Unit;
		}

		#endregion

		#region IDeepCloneable Members

		public object CloneDeep()
		{
			return new SvgUnit(Unit);
		}

		#endregion
	}
}
