using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Valtenor.Common;

namespace Valtenor.OsmLibrary.Specifications
{
	/// <summary>
	/// Comparison rules shared by the tag and function conditions: text equality with the '*' and
	/// '?' wildcards, and numeric ordering with the &lt;, &lt;=, &gt; and &gt;= operators.
	/// </summary>
	internal static class ConditionValueComparison
	{
		/// <summary>
		/// Determines whether the text matches the pattern. '*' stands for any run of characters and
		/// '?' for one character; other characters compare exactly.
		/// </summary>
		public static bool MatchesPattern(string text, string pattern)
		{
			if (text == null)
			{
				return false;
			}

			if (pattern.IndexOf('*') < 0 && pattern.IndexOf('?') < 0)
			{
				return string.Equals(text, pattern, StringComparison.Ordinal);
			}

			return Regex.IsMatch(text, StringEx.WildcardToRegex(pattern), RegexOptions.Singleline | RegexOptions.CultureInvariant);
		}

		/// <summary>
		/// Determines whether the operator is one of the ordering operators.
		/// </summary>
		public static bool IsOrderingOperator(string comparisonOperator)
		{
			return comparisonOperator == "<" || comparisonOperator == "<=" || comparisonOperator == ">" || comparisonOperator == ">=";
		}

		/// <summary>
		/// Compares two numbers with an ordering operator.
		/// </summary>
		public static bool CompareNumbers(double left, string comparisonOperator, double right)
		{
			switch (comparisonOperator)
			{
				case "<":
					return left < right;
				case "<=":
					return left <= right;
				case ">":
					return left > right;
				case ">=":
					return left >= right;
				default:
					throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown comparison operator '{0}'.", comparisonOperator), "comparisonOperator");
			}
		}

		/// <summary>
		/// Reads a number from a value (a number, or text in the invariant culture).
		/// </summary>
		/// <returns><c>true</c> if the value is a number.</returns>
		public static bool TryGetNumber(object value, out double number)
		{
			if (value == null || value is bool)
			{
				number = 0;
				return false;
			}

			string text = value as string;
			if (text != null)
			{
				return double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			}

			IConvertible convertible = value as IConvertible;
			if (convertible != null)
			{
				number = convertible.ToDouble(CultureInfo.InvariantCulture);
				return true;
			}

			number = 0;
			return false;
		}

		/// <summary>
		/// Interprets a function result as a truth value: booleans as they are, numbers as non-zero,
		/// texts as non-empty, <c>null</c> as false.
		/// </summary>
		public static bool IsTrue(object value)
		{
			if (value == null)
			{
				return false;
			}

			if (value is bool)
			{
				return (bool)value;
			}

			string text = value as string;
			if (text != null)
			{
				return text.Length > 0;
			}

			double number;
			return !TryGetNumber(value, out number) || number != 0;
		}
	}
}
