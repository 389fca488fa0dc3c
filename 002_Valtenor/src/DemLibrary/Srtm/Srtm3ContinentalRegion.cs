/*
 * Region enum that starts with None and ends with End, with six regions in between; the two
 * underscored names carry CA1707 suppressions.
 */
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DemLibrary.Srtm
{
	public enum Srtm3ContinentalRegion
	{
		None,
		Australia,
		Eurasia,
		Africa,
		Islands,
		[SuppressMessage( "Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores" )] North_America,
		[SuppressMessage( "Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores" )] South_America,
		End
	}
}
