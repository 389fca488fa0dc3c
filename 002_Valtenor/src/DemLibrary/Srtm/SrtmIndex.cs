/*
 * Stores one integer for each whole-degree cell of the globe, 360 longitudes by 180 latitudes, and
 * persists them to a binary file. Cells that are never set keep 0. Load and Save share one format:
 * an Int32 count followed by that many Int32 values, written little-endian by BinaryWriter, for
 * 259204 bytes in all.
 */
using System;
using System.IO;
using Valtenor.Common.FileSystem;
using System.Diagnostics.CodeAnalysis;

namespace Valtenor.DemLibrary.Srtm
{
	/// <summary>
	/// Handles SRTM index.</summary>
	[Serializable]
	public class SrtmIndex
	{
		private const int TileCount = 64800;

		[SuppressMessage(
			"Microsoft.Usage",
			"CA2233:OperationsShouldNotOverflow",
			MessageId = "latitude+90",
			Justification = "If we overflow here it means we have an error in range checking."
		)]
		[SuppressMessage(
			"Microsoft.Usage",
			"CA2233:OperationsShouldNotOverflow",
			MessageId = "longitude+180",
			Justification = "If we overflow here it means we have an error in range checking."
		)]
		public int GetValueForCell(int longitude, int latitude)
		{
			// Valid cells run from longitude -180 to 179 and latitude -90 to 89. The cell (-180,
			// -90) maps to slot 0 and (179, 89) maps to slot 64799.
			if (longitude < -180 || longitude > 179)
			{
				throw new ArgumentOutOfRangeException("longitude");
			}

			if (latitude < -90 || latitude > 89)
			{
				throw new ArgumentOutOfRangeException("latitude");
			}

			return data[(longitude + 180) + 360 * (latitude + 90)];
		}

		public static SrtmIndex Load(string filePath, IFileSystem fileSystem)
		{
			// A missing file or a count other than 64800 returns null instead of throwing. A
			// truncated file still throws from the reader.
			if (!fileSystem.DoesFileExist(filePath))
			{
				return null;
			}

			using (var filestream = fileSystem.OpenFileToRead(filePath))
			using (var reader = new BinaryReader(filestream))
			{
				int count = reader.ReadInt32();
				if (count != TileCount)
				{
					return null;
				}

				var index = new SrtmIndex();
				for (int i = 0; i < count; i++)
				{
					index.data[i] = reader.ReadInt32();
				}

				return index;
			}
		}

		public void Save(string filePath, IFileSystem fileSystem)
		{
			using (var filestream = fileSystem.OpenFileToWrite(filePath))
			using (var writer = new BinaryWriter(filestream))
			{
				writer.Write(data.Length);
				foreach (int value in data)
				{
					writer.Write(value);
				}
			}
		}

		[SuppressMessage(
			"Microsoft.Usage",
			"CA2233:OperationsShouldNotOverflow",
			MessageId = "latitude+90",
			Justification = "If we overflow here it means we have an error in range checking."
		)]
		[SuppressMessage(
			"Microsoft.Usage",
			"CA2233:OperationsShouldNotOverflow",
			MessageId = "longitude+180",
			Justification = "If we overflow here it means we have an error in range checking."
		)]
		public void SetValueForCell(int longitude, int latitude, int value)
		{
			// There is no range check here, so callers must stay within the ranges that
			// GetValueForCell accepts.
			data[longitude + 180 + 360 * (latitude + 90)] = value;
		}

		private int[] data = new int[TileCount];
	}
}
