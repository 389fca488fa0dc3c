/*
 * Loads a georeferenced bitmap raster from a bitmap file plus an XML sidecar whose path is the
 * bitmap path with BitmapGeorefData.FileExtension appended. The one-argument ReadFromFile checks
 * that the bitmap exists, reads and validates the sidecar, then hands both to the two-argument
 * overload. That overload loads the pixels through the injected bitmap loader and wraps them with
 * the georef values. Sidecar parsing resolves the SRS id through the registry and reads origin x
 * and y and optional cell sizes with invariant-culture parsing. A parse or lookup problem surfaces
 * as InvalidGeorefFileException naming the sidecar file.
 */
using System;
using System.IO;
using System.Xml;
using Valtenor.Common.FileSystem;
using Valtenor.Geometry;
using Valtenor.Imaging;
using Valtenor.SpatialReferencing;
using System.Globalization;

namespace Valtenor.Rasters
{
	public class BitmapRasterFileLoader : IBitmapRasterFileLoader
	{
		private readonly IFileSystem fileSystem;
		private readonly IBitmapFileLoader bitmapFileLoader;
		private readonly ISrsRegistry srsRegistry;

		public BitmapRasterFileLoader(IFileSystem fileSystem, IBitmapFileLoader bitmapFileLoader, ISrsRegistry srsRegistry)
		{
			this.fileSystem = fileSystem;
			this.bitmapFileLoader = bitmapFileLoader;
			this.srsRegistry = srsRegistry;
		}

		#region IRasterFileReader Members

		/// <summary>
		/// The bitmap is checked before the sidecar, so a missing bitmap gives
		/// FileNotFoundException even when the sidecar is missing too.
		/// </summary>
		public IRaster ReadFromFile(string fileName)
		{
			if (!fileSystem.DoesFileExist(fileName))
			{
				throw new FileNotFoundException(fileName);
			}

			BitmapGeorefData bitmapGeorefData = ReadGeorefData(fileName);
			return ReadFromFile(fileName, bitmapGeorefData);
		}

		#endregion

		#region IBitmapRasterFileReader Members

		/// <summary>
		/// Checks no file existence and reads no sidecar; georef must be non-null and its values,
		/// including Origin, are used as given.
		/// </summary>
		public IBitmapRaster ReadFromFile(String fileName, BitmapGeorefData georef)
		{
			IBitmap bitmap = ReadBitmap(fileName);
			var raster = new BitmapRaster(bitmap, georef.Srid, georef.Origin, georef.CellWidth, georef.CellHeight)
			{
				FileName = fileName
			};
			return raster;
		}

		#endregion

		private BitmapGeorefData ReadGeorefData(string fileName)
		{
			// For "map.png" the sidecar is "map.png.georef"; the exception below reports the
			// bitmap path, not the sidecar path.
			string georefFileName = fileName + BitmapGeorefData.FileExtension;
			if (!fileSystem.DoesFileExist(georefFileName))
			{
				throw new FileNotFoundException("Bitmap georeferencing file is missing", fileName);
			}
			
			XmlDocument doc = new XmlDocument();
			// A null resolver keeps XmlDocument from fetching any external DTD or entity the
			// sidecar refers to.
			doc.XmlResolver = null;
			using (var georefStream = fileSystem.OpenFileToRead(georefFileName))
			{
				doc.Load(georefStream);
			}

			BitmapGeorefData georef = ParseGeorefXml(doc, georefFileName);

			return georef;
		}

		private BitmapGeorefData ParseGeorefXml(XmlDocument doc, String georefFileName)
		{
			BitmapGeorefData georef = new BitmapGeorefData();

			// Expected layout: georef/srs/id, georef/origin/x and georef/origin/y, plus optional
			// georef/cell-width and georef/cell-height.
			XmlNode srsIdNode = doc.SelectSingleNode("/georef/srs/id");
			AssertGeoref(srsIdNode != null, georefFileName, "Missing '/georef/srs/id'");
			// The id text is trimmed before lookup, so whitespace around it in the XML is
			// harmless.
			string srsId = srsIdNode.InnerText.Trim();
			try
			{
				georef.Srid = srsRegistry.GetSrsBySrsId(srsId).Srid;
			}
			catch (Exception)
			{
				// AssertGeoref with false always throws, so any registry failure is reported as an
				// unsupported SRS id and the rethrow below never runs; it only satisfies C#
				// reachability rules.
				AssertGeoref(false, georefFileName, "Unsupported SRS ID ('{0}')", srsId);
				throw;
			}

			XmlNode xOriginNode = doc.SelectSingleNode("/georef/origin/x");
			AssertGeoref(xOriginNode != null, georefFileName, "Missing '/georef/origin/x'");
			double xOrigin;
			// NumberStyles.Float with the invariant culture accepts surrounding whitespace, a
			// sign, a dot decimal and an exponent: " 1.5e3" gives 1500, while "1,5" and "1,500"
			// fail.
			if (!double.TryParse(xOriginNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out xOrigin))
			{
				AssertGeoref(false, georefFileName, "Invalid /georef/origin/x value ('{0}')", xOriginNode.InnerText);
				throw new InvalidOperationException();
			}

			XmlNode yOriginNode = doc.SelectSingleNode("/georef/origin/y");
			AssertGeoref(yOriginNode != null, georefFileName, "Missing '/georef/origin/y'");
			double yOrigin;
			if (!double.TryParse(yOriginNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out yOrigin))
			{
				AssertGeoref(false, georefFileName, "Invalid /georef/origin/y value ('{0}')", yOriginNode.InnerText);
				throw new InvalidOperationException();
			}
			georef.Origin = new PointD2(xOrigin, yOrigin);

			XmlNode cellWidthNode = doc.SelectSingleNode("/georef/cell-width");
			// If the element is absent the 1.0 default stays, which matches the saver leaving out
			// values near 1.0.
			if (cellWidthNode != null)
			{
				double cellWidth;
				if (!double.TryParse(cellWidthNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out cellWidth))
				{
					AssertGeoref(false, georefFileName, "Invalid /georef/cell-width value ('{0}')", cellWidthNode.InnerText);
					throw new InvalidOperationException();
				}
				// Only zero is rejected; negative values pass. The extra cellWidth argument has no
				// placeholder in the message and does not appear in it.
				AssertGeoref(cellWidth.IsNotZero(), georefFileName, "Invalid /georef/cell-width value must not be 0", cellWidth);
				georef.CellWidth = cellWidth;
			}

			XmlNode cellHeightNode = doc.SelectSingleNode("/georef/cell-height");
			if (cellHeightNode != null)
			{
				double cellHeight;
				if (!double.TryParse(cellHeightNode.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out cellHeight))
				{
					AssertGeoref(false, georefFileName, "Invalid /georef/cell-height value ('{0}')", cellHeightNode.InnerText);
					throw new InvalidOperationException();
				}
				AssertGeoref(cellHeight.IsNotZero(), georefFileName, "Invalid /georef/cell-height value must not be 0", cellHeight);
				georef.CellHeight = cellHeight;
			}

			return georef;
		}

		private IBitmap ReadBitmap(string fileName)
		{
			return bitmapFileLoader.Load(fileName);
		}

		/// <summary>
		/// Throws only when condition is false, formatting the message with args and then appending
		/// the file name.
		/// </summary>
		private static void AssertGeoref(bool condition, string fileName, string errorMessageFormat, params object[] args)
		{
			if (!condition)
			{
				string errorMessage = string.Format(CultureInfo.InvariantCulture, errorMessageFormat, args);
				throw new InvalidGeorefFileException(string.Format(CultureInfo.InvariantCulture, "{0} in file '{1}'", errorMessage, fileName));
			}
		}
	}
}
