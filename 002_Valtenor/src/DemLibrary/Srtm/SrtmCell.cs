/*
 * Represents one whole-degree SRTM tile as a 16-bit raster tagged SRID 4326, identified by integer
 * longitude and latitude. FromFileName parses those degrees from an SRTM-style file name. Readers
 * then fill the raster, and sources place it by its origin when merging.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using System.Globalization;
using Valtenor.Geometry;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// SRTM1/3 cell.</summary>
	public class SrtmCell : GenericInt16Raster
	{
		/// <summary>
		/// At resolution 1200, longitude 13 and latitude 45 give a 1201x1201 raster. The point
		/// passed to the base is (13, 46), which is latitude + 1, and both steps are 1/1200 degree.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "resolution+1")]
		[SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "latitude+1")]
		public SrtmCell(int longitude, int latitude, int resolution)
			: base(resolution + 1, resolution + 1, new PointD2(longitude, latitude + 1), 1.0d / resolution, 1.0d / resolution, short.MinValue)
		{
			this.resolution = resolution;
			this.longitude = longitude;
			this.latitude = latitude;
			Srid = 4326;
		}

		[SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "3#")]
		public SrtmCell(int longitude, int latitude, int resolution, string sourceUrl) :
			this(longitude, latitude, resolution)
		{
			this.sourceUrl = sourceUrl;
		}

		public int Longitude
		{
			get
			{
				return longitude;
			}
		}

		public int Latitude
		{
			get
			{
				return latitude;
			}
		}

		public int Resolution
		{
			get
			{
				return resolution;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
		public string SourceUrl
		{
			get
			{
				return sourceUrl;
			}
		}

		#region <<< Static methods >>>
		/// <summary>
		/// Creates a new cell from its filename.</summary>
		public static SrtmCell FromFileName(string cellFileName, int resolution)
		{
			// Only the file-name part is parsed, so a prefix such as "Eurasia/" is ignored.
			// Anything after the first seven characters, such as ".hgt", is not checked.
			string fileName = Path.GetFileName(cellFileName);
			Match match = regexCellFileName.Match(fileName);
			if (!match.Success)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid filename '{0}'", fileName), "cellFileName");
			}

			char latSign = match.Groups["latSign"].Value[0];
			short lat = short.Parse(match.Groups["latitude"].Value, CultureInfo.InvariantCulture);
			char lonSign = match.Groups["longSign"].Value[0];
			short lon = short.Parse(match.Groups["longitude"].Value, CultureInfo.InvariantCulture);

			// Sign letters are compared case-insensitively, so "s12w077.hgt" gives latitude -12
			// and longitude -77.
			if (char.ToUpperInvariant(latSign) == 'S')
			{
				lat = (short)-lat;
			}
			if (char.ToUpperInvariant(lonSign) == 'W')
			{
				lon = (short)-lon;
			}

			return new SrtmCell(lon, lat, resolution);
		}
		#endregion

		private readonly string sourceUrl;
		private readonly int resolution;
		private int longitude;
		private int latitude;

		#region <<< Privates >>>
		/// <summary>
		/// Requires two latitude digits and three longitude digits, and is anchored at the start
		/// only.
		/// </summary>
		private static Regex regexCellFileName = new Regex(@"^(?'latSign'[N|S])(?'latitude'[0-9]{2})(?'longSign'[W|E])(?'longitude'[0-9]{3})", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);
		#endregion
	}
}
