/*
 * Compares doubles within a tolerance: values that close count as equal, and the strict tests need
 * not-equal first. Example: 1.00 and 1.05 with tolerance 0.1 are equal, so LessThan is false. NaN
 * makes every test false.
 */
using System;

namespace RecorderUI.Utilities
{
	public static class DoubleExtensionMethods
	{ 
		public static bool EqualTo(this double x, double y, double tolerance)
		{
			return Math.Abs(x - y) <= tolerance;
		}

		public static bool LessThan(this double x, double y, double tolerance)
		{
			return !x.EqualTo(y, tolerance) && x < y;
		}

		public static bool LessThanOrEqualTo(this double x, double y, double tolerance)
		{
			return x.EqualTo(y, tolerance) || x.LessThan(y, tolerance);
		}

		public static bool GreaterThan(this double x, double y, double tolerance)
		{
			return !x.EqualTo(y, tolerance) && x > y;
		}

		public static bool GreaterThanOrEqualTo(this double x, double y, double tolerance)
		{
			return x.EqualTo(y, tolerance) || x.GreaterThan(y, tolerance);
		}
	}
}
