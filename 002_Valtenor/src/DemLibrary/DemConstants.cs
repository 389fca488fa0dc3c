/*
 * Sentinels for missing height data: -32768, the smallest short value, for short grids, and
 * double.MinValue for double ones.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DemLibrary
{
	public static class DemConstants
	{
		[SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "short" )]
		public const short NoHeightDataShort = -32768;

		[SuppressMessage( "Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "double" )]
		public const double NoHeightDataDouble = double.MinValue;
	}
}
