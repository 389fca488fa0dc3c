/*
 * Flags enum in which WholeWordOnly and CaseSensitive are separate bits, so the two combined give
 * 3.
 */
using System;

namespace Valtenor.Geometry.MapLabeling.Toponymy
{
	[Flags]
	public enum TextAbbreviationOptions
	{
		WholeWordOnly = 1,
		CaseSensitive = 2
	}
}
