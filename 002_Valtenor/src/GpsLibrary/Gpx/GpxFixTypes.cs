namespace Valtenor.GpsLibrary.Gpx
{
	/// <summary>
	/// Converts between the GPX fix values ("none", "2d", "3d", "dgps", "pps") kept in
	/// ITrackPoint.FixType and the schema enums.
	/// </summary>
	internal static class GpxFixTypes
	{
		public static string ToText(Schema11.fixType fix)
		{
			switch (fix)
			{
				case Schema11.fixType.Item2d:
					return "2d";
				case Schema11.fixType.Item3d:
					return "3d";
				default:
					return fix.ToString();
			}
		}

		public static string ToText(Schema10.fixType fix)
		{
			return ToText(To11(fix));
		}

		/// <summary>
		/// Returns false for text that is not a GPX fix value.
		/// </summary>
		public static bool TryParse(string text, out Schema11.fixType fix)
		{
			switch (text)
			{
				case "none":
					fix = Schema11.fixType.none;
					return true;
				case "2d":
					fix = Schema11.fixType.Item2d;
					return true;
				case "3d":
					fix = Schema11.fixType.Item3d;
					return true;
				case "dgps":
					fix = Schema11.fixType.dgps;
					return true;
				case "pps":
					fix = Schema11.fixType.pps;
					return true;
				default:
					fix = Schema11.fixType.none;
					return false;
			}
		}

		public static bool TryParse(string text, out Schema10.fixType fix)
		{
			Schema11.fixType fix11;
			bool result = TryParse(text, out fix11);
			// The two enums list the same values in the same order.
			fix = (Schema10.fixType)(int)fix11;
			return result;
		}

		private static Schema11.fixType To11(Schema10.fixType fix)
		{
			return (Schema11.fixType)(int)fix;
		}
	}
}
