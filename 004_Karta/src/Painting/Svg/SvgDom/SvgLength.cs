using System;
using System.Globalization;
using Valtenor.Common;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// Encapsulates an SVG length property value, composed of a float value and a measurement unit.
	/// </summary>
	public class SvgLength : IDeepCloneable
	{
		public SvgLength(double value)
		{
			Value = value;
		}

		public SvgLength(double value, SvgUnit unit)
		{
			Value = value;
			Unit = unit;
		}

		/// <summary>
		/// Gets or sets the value of this <see cref="SvgLength"/> instance.
		/// </summary>
		public double Value
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the unit of measurement of this <see cref="SvgLength"/> instance.
		/// </summary>
		public SvgUnit Unit
		{
			get;
			set;
		}

		/// <summary>
		/// Formats the value of the current <see cref="SvgLength"/> instance using the general format.
		/// </summary>
		/// <returns>Returns a <see cref="String"/> containing the value of the current <see cref="SvgLength"/> instance in general string format.</returns>
		public override string ToString()
		{
			if (Unit == null)
				return Value.ToString(CultureInfo.InvariantCulture);
			else
				return string.Format(CultureInfo.InvariantCulture, "{0}{1}", Value, Unit);
		}

		/// <summary>
		/// Returns a deep clone of this <see cref="SvgLength"/> instance.
		/// </summary>
		/// <returns>The clone of this instance.</returns>
		public object CloneDeep()
		{
			if (Unit != null)
				return new SvgLength(Value, (SvgUnit)Unit.CloneDeep());
			else
				return new SvgLength(Value);
		}

		/// <summary>
		/// Converts the value of the current <see cref="SvgLength"/> instance to its equivalent <see cref="String"/> representation
		/// using the specified format.
		/// </summary>
		/// <param name="valueFormat">The format specification.</param>
		/// <returns>Returns a <see cref="String"/> containing the value of the current <see cref="SvgLength"/> instance
		/// in general string format.</returns>
		public string ToString(string valueFormat)
		{
			if (Unit == null)
				return Value.ToString(valueFormat, CultureInfo.InvariantCulture);
			else
				return string.Format(CultureInfo.InvariantCulture, "{0}{1}",
					Value.ToString(valueFormat, CultureInfo.InvariantCulture), Unit);
		}
	}
}
