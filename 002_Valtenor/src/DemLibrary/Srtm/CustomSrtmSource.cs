using Valtenor.Common.FileSystem;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// A user's own SRTM source: a folder of .hgt cell files (named like N46E013.hgt) at either
	/// SRTM1 (3600) or SRTM3 (1200) resolution. Cells without a file are left without data.
	/// </summary>
	public class CustomSrtmSource : SrtmSourceBase
	{
		private readonly string sourceId;
		private readonly int resolution;

		public CustomSrtmSource(string sourceId, string rasterDir, int resolution, IRasterFileReader cellFileReader, IFileSystem fileSystem)
			: base(new SrtmDirectoryTilesFetcher(rasterDir, cellFileReader, fileSystem))
		{
			this.sourceId = sourceId;
			this.resolution = resolution;
		}

		public override int Resolution
		{
			get { return resolution; }
		}

		#region <<< IDemRasterSource interface >>>
		public override string AttributionText { get; set; }

		public override string CopyrightDetails
		{
			get { return string.Empty; }
		}

		public override string SourceId
		{
			get { return sourceId; }
		}

		public override string SourceDescription
		{
			get { return sourceId; }
		}
		#endregion
	}
}
