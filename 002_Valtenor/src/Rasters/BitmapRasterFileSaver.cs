/*
 * Writes a bitmap raster as an image file plus an XML georef sidecar in the layout the bitmap
 * raster loader reads. Save creates the target directory, passes pixel encoding and the settings
 * to the injected bitmap saver, then writes the sidecar. Each path is appended to generatedFiles
 * only after its file is written, the bitmap first and then the sidecar.
 */
using System.Collections.Generic;
using System.Text;
using Valtenor.Common.FileSystem;
using Valtenor.Imaging;
using System.IO;
using System.Xml;
using Valtenor.SpatialReferencing;
using Valtenor.Geometry;

namespace Valtenor.Rasters
{
	public class BitmapRasterFileSaver : IBitmapRasterFileSaver
	{
		private readonly IFileSystem fileSystem;
		private readonly IBitmapFileSaver bitmapFileSaver;
		private readonly ISrsRegistry srsRegistry;

		public BitmapRasterFileSaver(IFileSystem fileSystem, IBitmapFileSaver bitmapFileSaver, ISrsRegistry srsRegistry)
		{
			this.fileSystem = fileSystem;
			this.bitmapFileSaver = bitmapFileSaver;
			this.srsRegistry = srsRegistry;
		}

		public void Save(IBitmapRaster raster, string fileName, BitmapFileSaveSettings saveSettings, IList<string> generatedFiles)
		{
			IBitmapRaster bitmapRaster = raster;
			fileSystem.EnsureDirectoryExists(Path.GetDirectoryName(fileName));
			bitmapFileSaver.Save(bitmapRaster.NativeBitmap, fileName, saveSettings);
			generatedFiles.Add(fileName);

			SaveGeorefFile(bitmapRaster, fileName, generatedFiles);
		}

		private void SaveGeorefFile(IBitmapRaster raster, string fileName, IList<string> generatedFiles)
		{
			string georefFileName = fileName + BitmapGeorefData.FileExtension;
			// UTF-8 without a byte order mark, indented, and with no XML declaration.
			XmlWriterSettings settings = new XmlWriterSettings()
			{
				Encoding = new UTF8Encoding(false),
				Indent = true,
				OmitXmlDeclaration = true,
			};
			using (Stream stream = fileSystem.OpenFileToWrite(georefFileName))
			{
				using(XmlWriter writer = XmlWriter.Create(stream, settings))
				{
					WriteGeorefXml(writer, raster);
				}
			}
			generatedFiles.Add(georefFileName);
		}

		private void WriteGeorefXml(XmlWriter writer, IBitmapRaster raster)
		{
			// The numeric SRID is turned back into the registry's id string so the loader can
			// resolve it again.
			ISpatialReferenceSystem srs = srsRegistry.GetSrsBySrid(raster.Srid);
			writer.WriteStartElement("georef");
			{
				writer.WriteStartElement("srs");
				{
					writer.WriteStartElement("id");
					writer.WriteValue(srs.SrsId);
					writer.WriteEndElement();

					writer.WriteEndElement();
				}
				writer.WriteStartElement("origin");
				{
					writer.WriteStartElement("x");
					// XmlWriter.WriteValue formats doubles without regard to culture, which
					// matches the loader's invariant-culture parsing.
					writer.WriteValue(raster.Origin.X);
					writer.WriteEndElement();

					writer.WriteStartElement("y");
					writer.WriteValue(raster.Origin.Y);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();

				// Sizes within AlmostEquals of 1.0 are not written, and the loader then falls back
				// to 1.0, so a value very close to 1.0 reads back as exactly 1.0.
				if (!raster.CellWidth.AlmostEquals(1.0))
				{
					writer.WriteStartElement("cell-width");
					writer.WriteValue(raster.CellWidth);
					writer.WriteEndElement();
				}

				if (!raster.CellHeight.AlmostEquals(1.0))
				{
					writer.WriteStartElement("cell-height");
					writer.WriteValue(raster.CellHeight);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
	}
}
