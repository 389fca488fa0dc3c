/*
 * Numeric helpers for the geometry code: angle constants, zero tests and relative-tolerance
 * comparisons for double and float, min and max over argument lists, clamping, and integer
 * wrapping. The float and double overloads follow the same rules, and ChangeSign and
 * PointF2Extensions.Equals build on them.
 */
using System;

namespace Valtenor.Geometry
{
	public static class MathExt
	{
		public const double PI = Math.PI;
		public const double C2PI = 2*PI;
		public const double C4PI = 4*PI;
		public const double PI2 = PI/2;
		public const double PI4 = PI/4;
		public const float FloatPI = (float)PI;

		/// <summary>
		/// Returns value for a positive sign, 0 for an exactly zero sign, and -value otherwise. A
		/// NaN sign fails both tests and also yields -value.
		/// </summary>
		public static float ChangeSign(float value, float sign)
		{
			if (sign > 0)
				return value;
			if (sign.IsZero())
				return 0;
			return -value;
		}

		/// <summary>
		/// The range is half-open: min is included and max is excluded, so IsBetween(0, 1, 1) is
		/// false.
		/// </summary>
		public static bool IsBetween(double min, double max, double value)
		{
			return (value >= min) && (value < max);
		}

		public static bool AlmostEquals(this double value1, double value2)
		{
			// Relative tolerance of one unit of double precision (2^-52).
			return value1 == value2 ||
				Math.Abs(value1 - value2) < 2.220446049250313E-16*Math.Max(Math.Abs(value1), Math.Abs(value2));
		}

		public static bool IsNotZero(this double value)
		{
			return (Math.Abs(value) >= double.Epsilon);
		}

		public static bool IsZero(this double value)
		{
			// double.Epsilon is the smallest positive double, so this holds only for 0 and -0. Any
			// nonzero value, however tiny, counts as nonzero.
			return (Math.Abs(value) < double.Epsilon);
		}

		public static bool AlmostEquals(this float value1, float value2)
		{
			// Relative tolerance of one unit of single precision (2^-23).
			return value1 == value2 ||
				Math.Abs(value1 - value2) < 1.1920929E-07f*Math.Max(Math.Abs(value1), Math.Abs(value2));
		}

		public static bool IsNotZero(this float value)
		{
			return (Math.Abs(value) >= float.Epsilon);
		}

		public static bool IsZero(this float value)
		{
			return (Math.Abs(value) < float.Epsilon);
		}

		/// <summary>
		/// An empty list gives NaN here, while both Min overloads throw. Math.Max passes NaN
		/// through, so any NaN element makes the result NaN.
		/// </summary>
		public static double Max(params double[] values)
		{
			if (values.Length == 0)
				return double.NaN;
			double max = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				max = Math.Max(max, values[i]);
			}
			return max;
		}

		public static int Min(params int[] values)
		{
			if (values.Length == 0)
				throw new InvalidOperationException();
			int min = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				min = Math.Min(min, values[i]);
			}
			return min;
		}

		public static double Min(params double[] values)
		{
			if (values.Length == 0)
				throw new InvalidOperationException();
			double min = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				min = Math.Min(min, values[i]);
			}
			return min;
		}

		/// <summary>
		/// The min bound is applied last, so it wins when min exceeds max: value 5, min 10, max 3
		/// gives Min(5,3)=3, then Max(3,10)=10.
		/// </summary>
		public static double MinMax(this double value, double min, double max)
		{
			return Math.Max(Math.Min(value, max), min);
		}

		public static int MinMax(this int value, int min, int max)
		{
			return Math.Max(Math.Min(value, max), min);
		}

		public static int Normalize(int value, int maxValue)
		{
			// C# % keeps the sign of the dividend, so the correction is needed: -7 % 5 is -2, and
			// adding 5 gives 3. A maxValue of 0 throws DivideByZeroException.
			int result = value%maxValue;
			if (result < 0)
				result += maxValue;
			return result;
		}
	}
}
