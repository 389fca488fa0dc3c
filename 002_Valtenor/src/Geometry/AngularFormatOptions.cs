using System;

namespace Valtenor.Geometry
{
	[Flags]
	public enum AngularFormatOptions
	{
		None = 0,
		ShowLongitudeSign = 1 << 0,
		ShowLatitudeSign = 1 << 1,
		DecimalDegrees = 1 << 2,
		ShortenIfPossible = 1 << 3,
		ForceDoubleDigitSecondsAndMinutes = 1 << 4,
		/// <summary>
		/// The hemisphere is written as a cardinal direction letter after the value instead of a
		/// minus sign: N/S with ShowLatitudeSign, E/W with ShowLongitudeSign.
		/// </summary>
		CardinalDirectionText = 1 << 5
	}
}
