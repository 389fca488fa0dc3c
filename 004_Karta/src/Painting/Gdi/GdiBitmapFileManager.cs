using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Valtenor.Common.FileSystem;
using Valtenor.Geometry.Rasters;
using Valtenor.Imaging;
using Valtenor.Rasters;

namespace Karta.Painting.Gdi
{
	/// <summary>
	/// Loads bitmap files into GDI+ bitmaps and saves GDI+ bitmaps to files. The file format
	/// follows the file extension (png, jpg/jpeg, gif, bmp, tif/tiff); 8-bit colour depth always
	/// writes a palette PNG.
	/// </summary>
	public class GdiBitmapFileManager : IBitmapFileManager
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(GdiBitmapFileManager));

		private readonly IFileSystem fileSystem;

		public GdiBitmapFileManager(IFileSystem fileSystem)
		{
			this.fileSystem = fileSystem;
		}

		/// <summary>
		/// The returned bitmap is a 32-bit ARGB copy that does not depend on the file, so the file
		/// may be changed or deleted afterwards. A missing or undecodable file is logged and
		/// rethrown.
		/// </summary>
		public IBitmap Load(string fileName)
		{
			try
			{
				byte[] bytes = fileSystem.ReadFileAsBytes(fileName);
				using (MemoryStream stream = new MemoryStream(bytes))
				{
					return new GdiBitmap(DecodeBitmap(stream));
				}
			}
			catch (Exception exc)
			{
				log.Error(string.Format(CultureInfo.InvariantCulture, "Could not load bitmap file '{0}'", fileName), exc);
				throw;
			}
		}

		/// <summary>
		/// Loads the resource's file and gives the resource the bitmap.
		/// </summary>
		public void Load(BitmapResource bitmapResource)
		{
			bitmapResource.Bitmap = Load(bitmapResource.FileName);
		}

		/// <summary>
		/// Decodes the stream (for example a downloaded tile) and gives the raster the new bitmap.
		/// </summary>
		public void LoadFromStream(BitmapRasterBase bitmapRaster, Stream stream)
		{
			bitmapRaster.ReplaceBitmap(new GdiBitmap(DecodeBitmap(stream)));
		}

		/// <summary>
		/// The bitmap is encoded in memory first. It is not written, and false is returned, when
		/// the encoded size is below the minimum file size, or when fingerprinting is asked for and
		/// the file already exists with the same fingerprint. A written file gets its fingerprint
		/// file next to it (file name plus the fingerprint extension) when fingerprinting is on.
		/// </summary>
		public bool Save(IBitmap bitmap, string fileName, BitmapFileSaveSettings saveSettings)
		{
			GdiBitmap gdiBitmap = bitmap as GdiBitmap;
			if (gdiBitmap == null)
			{
				throw new ArgumentException("Only GdiBitmaps are supported", "bitmap");
			}

			byte[] data = Encode(gdiBitmap, fileName, saveSettings.ColorDepth);

			if (saveSettings.MinimumFileSize.HasValue && data.Length < saveSettings.MinimumFileSize.Value)
			{
				return false;
			}

			string fingerprint = null;
			string fingerprintFileName = fileName + saveSettings.FingerprintFileExtension;
			if (saveSettings.OnlySaveIfFingerprintIsDifferent)
			{
				fingerprint = CalculateFingerprint(data);
				if (fileSystem.DoesFileExist(fileName) && fileSystem.DoesFileExist(fingerprintFileName)
					&& fileSystem.ReadFileAsString(fingerprintFileName).Trim() == fingerprint)
				{
					return false;
				}
			}

			string directory = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrEmpty(directory))
			{
				fileSystem.EnsureDirectoryExists(directory);
			}
			using (Stream stream = fileSystem.OpenFileToWrite(fileName))
			{
				stream.Write(data, 0, data.Length);
			}

			if (fingerprint != null)
			{
				fileSystem.WriteFile(fingerprintFileName, fingerprint, Encoding.ASCII);
			}

			return true;
		}

		/// <summary>
		/// GDI+ needs the source stream for the life of a decoded image, so the image is copied
		/// into a new bitmap that does not.
		/// </summary>
		private static Bitmap DecodeBitmap(Stream stream)
		{
			using (Image image = Image.FromStream(stream))
			{
				return new Bitmap(image);
			}
		}

		private static byte[] Encode(GdiBitmap bitmap, string fileName, ColorDepth colorDepth)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				if (colorDepth == ColorDepth.Bits8)
				{
					WritePng8(bitmap, stream);
				}
				else
				{
					// The extension names the format: "tile.png" gives "png".
					bitmap.WriteRaw(stream, Path.GetExtension(fileName).TrimStart('.'));
				}
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Kept apart so that the WPF encoder it uses is only loaded when 8-bit output is asked
		/// for.
		/// </summary>
		private static void WritePng8(GdiBitmap bitmap, Stream stream)
		{
			bitmap.WriteBitmapAsPng8(stream);
		}

		private static string CalculateFingerprint(byte[] data)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(data);
				StringBuilder fingerprint = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					fingerprint.Append(b.ToString("x2", CultureInfo.InvariantCulture));
				}
				return fingerprint.ToString();
			}
		}
	}
}
