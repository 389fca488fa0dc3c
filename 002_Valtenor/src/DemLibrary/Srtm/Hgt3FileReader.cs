using Valtenor.Common.FileSystem;
using Valtenor.Rasters;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// An SRTM3 format (1201x1201) .hgt file reader.</summary>
	/// <remarks>
	/// NOTE: The SRTM format is latitude first, then longitude, i.e. [y][x]</remarks>
	public class Hgt3FileReader : ISrtm3CellFileReader
	{
		private readonly IFileSystem fileSystem;
		public Hgt3FileReader(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		public IRaster ReadFromFile(string fileName)
		{
			byte[] data = fileSystem.ReadFileAsBytes(fileName);
			SrtmCell cell = SrtmCell.FromFileName(fileName, (int)Srtm3Source.Srtm3Resolution);
			cell.Initialize();

			// The file is 1201x1201 samples, one more than the resolution, because tile edges
			// overlap.
			for (int x = 0; x < (int)Srtm3Source.Srtm3Resolution + 1; x++)
			{
				for (int y = 0; y < (int)Srtm3Source.Srtm3Resolution + 1; y++)
				{
					// Row-major with y as the row. For example, x=5, y=2 gives offset
					// 2*1201+5=2407.
					int arrayOffset = y * ((int)Srtm3Source.Srtm3Resolution + 1) + x;
					// Big-endian signed 16-bit: the high byte comes first.
					var value = (short)((data[arrayOffset * 2] << 8) | (data[arrayOffset * 2 + 1]));
					cell.SetCellValue(x, y, value);
				}
			}

			return cell;
		}
	}
}
