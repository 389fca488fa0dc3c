/*
 * Builds custom SRTM sources that pair a source id and raster directory with the resolution and
 * cell reader of one SRTM format, and reads SRTM1 .hgt files into SrtmCell rasters. Both factory
 * methods pass the same file system to the source they create.
 */
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Common.Tasks;
using Valtenor.Common.Web;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	public class CustomSrtmSourceFactory : ICustomSrtmSourceFactory
	{
		private readonly IFileSystem fileSystem;
		private readonly ISrtm1CellFileReader srtm1CellFileReader;
		private readonly ISrtm3CellFileReader srtm3CellFileReader;

		public CustomSrtmSourceFactory(ISrtm1CellFileReader srtm1CellFileReader, ISrtm3CellFileReader srtm3CellFileReader, IFileSystem fileSystem)
		{
			this.srtm1CellFileReader = srtm1CellFileReader;
			this.srtm3CellFileReader = srtm3CellFileReader;
			this.fileSystem = fileSystem;
		}

		public CustomSrtmSource CreateCustomSrtm1Source(string sourceId, string rasterDir)
		{
			return new CustomSrtmSource(sourceId, rasterDir, (int)Srtm1Source.Srtm1Resolution, srtm1CellFileReader, fileSystem);
		}

		public CustomSrtmSource CreateCustomSrtm3Source(string sourceId, string rasterDir)
		{
			return new CustomSrtmSource(sourceId, rasterDir, (int)Srtm3Source.Srtm3Resolution, srtm3CellFileReader, fileSystem);
		}
	}

	/// <summary>
	/// An SRTM1 format (3601x3601) .hgt file reader.</summary>
	/// <remarks>
	/// NOTE: The SRTM format is latitude first, then longitude, i.e. [y][x]</remarks>
	public class Hgt1FileReader : ISrtm1CellFileReader
	{
		private readonly IFileSystem fileSystem;
		public Hgt1FileReader(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		/// <summary>
		/// Reads the whole file, then decodes each of the 3601x3601 samples as a signed big-endian
		/// 16-bit value stored row after row: sample (x, y) starts at byte 2 * (y * 3601 + x), and
		/// the bytes 0x01 0x2C give 300. The cell's position comes from the file name alone, and a
		/// file shorter than 2 * 3601 * 3601 bytes throws IndexOutOfRangeException.
		/// </summary>
		public IRaster ReadFromFile(string fileName)
		{
			byte[] data = fileSystem.ReadFileAsBytes(fileName);
			SrtmCell cell = SrtmCell.FromFileName( fileName, (int)Srtm1Source.Srtm1Resolution );
			cell.Initialize();

			for( int x = 0; x < (int)Srtm1Source.Srtm1Resolution + 1; x++ )
			{
				for( int y = 0; y < (int)Srtm1Source.Srtm1Resolution + 1; y++ )
				{
					int arrayOffset = y * ((int)Srtm1Source.Srtm1Resolution + 1) + x;
					var value = (short)( (data[arrayOffset * 2] << 8) | (data[arrayOffset * 2 + 1]) );
					cell.SetCellValue( x, y, value );
				}
			}

			return cell;
		}
	}
}
