using System;
using System.Globalization;
using System.Text;

namespace Valtenor.Geometry
{
	/// <summary>
	/// An angle in decimal degrees (a longitude or latitude) that can be split into degrees,
	/// minutes and seconds and written as text.
	/// </summary>
	public class Angular
	{
		private readonly double degrees;

		public Angular(double degrees)
		{
			this.degrees = degrees;
		}

		public double Degrees
		{
			get { return degrees; }
		}

		/// <summary>
		/// Splits the angle into whole degrees and decimal minutes; both carry the sign of the
		/// angle: -15.5 gives -15 and -30.
		/// </summary>
		public void GetDm(out int wholeDegrees, out double minutes)
		{
			double abs = Math.Abs(degrees);
			int d = (int)Math.Floor(abs);
			double m = (abs - d) * 60;
			int sign = degrees < 0 ? -1 : 1;
			wholeDegrees = sign * d;
			minutes = sign * m;
		}

		/// <summary>
		/// Splits the angle into whole degrees, whole minutes and decimal seconds; all carry the
		/// sign of the angle.
		/// </summary>
		public void GetDms(out int wholeDegrees, out int wholeMinutes, out double seconds)
		{
			double abs = Math.Abs(degrees);
			int d = (int)Math.Floor(abs);
			double minutesTotal = (abs - d) * 60;
			int m = (int)Math.Floor(minutesTotal);
			double s = (minutesTotal - m) * 60;
			// Rounding in the written text must not give 60 seconds or minutes.
			if (Math.Round(s, 2) >= 60)
			{
				s = 0;
				m++;
			}
			if (m >= 60)
			{
				m = 0;
				d++;
			}
			int sign = degrees < 0 ? -1 : 1;
			wholeDegrees = sign * d;
			wholeMinutes = sign * m;
			seconds = sign * s;
		}

		/// <summary>
		/// "N" for a latitude of zero or more, "S" below zero.
		/// </summary>
		public static string GetLatitudeSign(double latitude)
		{
			return latitude >= 0 ? "N" : "S";
		}

		/// <summary>
		/// "E" for a longitude of zero or more, "W" below zero.
		/// </summary>
		public static string GetLongitudeSign(double longitude)
		{
			return longitude >= 0 ? "E" : "W";
		}

		public override string ToString()
		{
			return ToString(AngularFormatOptions.None);
		}

		/// <summary>
		/// Writes the angle as degrees, minutes and seconds (46°3'7.5") or, with DecimalDegrees, as
		/// decimal degrees (46.052083°). ShortenIfPossible drops zero seconds and then zero minutes,
		/// ForceDoubleDigitSecondsAndMinutes pads them to two digits. ShowLatitudeSign or
		/// ShowLongitudeSign write the hemisphere letter (N/S or E/W) before the unsigned value,
		/// or after it with CardinalDirectionText; without either of them a negative angle is
		/// written with a minus sign.
		/// </summary>
		public string ToString(AngularFormatOptions options)
		{
			string hemisphere = null;
			if ((options & AngularFormatOptions.ShowLatitudeSign) != 0)
				hemisphere = GetLatitudeSign(degrees);
			else if ((options & AngularFormatOptions.ShowLongitudeSign) != 0)
				hemisphere = GetLongitudeSign(degrees);

			bool suffix = (options & AngularFormatOptions.CardinalDirectionText) != 0;
			StringBuilder s = new StringBuilder();
			if (hemisphere != null && !suffix)
				s.Append(hemisphere).Append(' ');
			if (hemisphere == null && degrees < 0)
				s.Append('-');

			Angular abs = new Angular(Math.Abs(degrees));
			if ((options & AngularFormatOptions.DecimalDegrees) != 0)
			{
				string format = (options & AngularFormatOptions.ShortenIfPossible) != 0 ? "0.######" : "0.000000";
				s.Append(abs.degrees.ToString(format, CultureInfo.InvariantCulture)).Append('°');
			}
			else
			{
				int d, m;
				double sec;
				abs.GetDms(out d, out m, out sec);
				bool shorten = (options & AngularFormatOptions.ShortenIfPossible) != 0;
				string twoDigits = (options & AngularFormatOptions.ForceDoubleDigitSecondsAndMinutes) != 0 ? "00" : "0";
				s.Append(d.ToString(CultureInfo.InvariantCulture)).Append('°');
				double roundedSeconds = Math.Round(sec, 2);
				bool writeSeconds = !shorten || roundedSeconds > 0;
				bool writeMinutes = writeSeconds || !shorten || m > 0;
				if (writeMinutes)
					s.Append(m.ToString(twoDigits, CultureInfo.InvariantCulture)).Append('\'');
				if (writeSeconds)
					s.Append(roundedSeconds.ToString(twoDigits + ".##", CultureInfo.InvariantCulture)).Append('"');
			}

			if (hemisphere != null && suffix)
				s.Append(hemisphere);
			return s.ToString();
		}
	}
}
