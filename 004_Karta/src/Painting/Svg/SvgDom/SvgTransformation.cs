using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Karta.Painting.Svg.SvgDom
{
	/// <summary>
	/// One entry of a transform list, such as translate(10,20), rotate(45), scale(0.5,1) or
	/// matrix(a,b,c,d,e,f): the name plus its numbers in order.
	/// </summary>
	public class SvgTransformation : ISvgTransformation
	{
		private readonly string transformationName;
		private readonly List<double> parameters;

		public SvgTransformation(string transformationName, params double[] parameters)
		{
			this.transformationName = transformationName;
			this.parameters = new List<double>(parameters);
		}

		#region ISvgTransformation Members

		public string TransformationName
		{
			get { return transformationName; }
		}

		public IList<double> Parameters
		{
			get { return parameters; }
		}

		/// <summary>
		/// Numbers use the invariant culture and are separated by commas, e.g. "0.##" gives
		/// "translate(10.5,20)".
		/// </summary>
		public string ToString(string decimalValueFormat)
		{
			StringBuilder text = new StringBuilder(transformationName);
			text.Append('(');
			for (int i = 0; i < parameters.Count; i++)
			{
				if (i > 0)
					text.Append(',');
				text.Append(parameters[i].ToString(decimalValueFormat, CultureInfo.InvariantCulture));
			}
			text.Append(')');
			return text.ToString();
		}

		#endregion

		#region IDeepCloneable Members

		public object CloneDeep()
		{
			return new SvgTransformation(transformationName, parameters.ToArray());
		}

		#endregion
	}
}
