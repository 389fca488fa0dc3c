/*
 * Renders a map into an in-memory GDI bitmap sized from the printing viewport and writes it out as
 * a georeferenced raster. Export drives the whole path: it paints through a leased GDI painter and
 * optionally shrinks the image by the subpixel factor. It then wraps the result with georeference
 * data, saves it, and writes any requested KML, OziExplorer or world-file sidecars. Every written
 * path is collected in the generatedFiles list.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Drawing;
using Valtenor.Geometry.Rasters;
using Valtenor.Imaging;
using Valtenor.Imaging.Algorithms.Resampling;
using Valtenor.MapProjections;
using Valtenor.SpatialReferencing;
using Valtenor.Common.FileSystem;
using Valtenor.Rasters;
using Karta.MapPainting;
using Karta.Painting;
using Valtenor.Common.Misc;
using Karta.Painting.Gdi;
using Valtenor.Common.Props;

namespace Karta.Services
{
	/// <summary>
	/// Options for Export; a SubpixelPrecision of 1 or less means no downsampling and no change to
	/// the georeferenced cell size.
	/// </summary>
	public class MapBitmapExportingSettings
	{
		private int subpixelPrecision = 1;
		private bool generateKml;
		private bool generateOziMap;
		private bool generateWorldFile;

		public int SubpixelPrecision
		{
			get { return subpixelPrecision; }
			set { this.subpixelPrecision = value; }
		}

		public bool GenerateKml
		{
			get { return generateKml; }
			set { generateKml = value; }
		}

		public bool GenerateOziMap
		{
			get { return generateOziMap; }
			set { generateOziMap = value; }
		}

		public bool GenerateWorldFile
		{
			get { return generateWorldFile; }
			set { generateWorldFile = value; }
		}
	}

	/// <summary>
	/// Shares no state between calls; each Export works only with its arguments and the injected
	/// services.
	/// </summary>
	public class MapBitmapExporter : IMapBitmapExporter
	{
		private readonly IMapPainter mapPainter;
		private readonly IPainterFactory painterFactory;
		private readonly IBitmapRasterFileSaver bitmapRasterFileSaver;
		private readonly IFileSystem fileSystem;
		private readonly IUserSettings userSettings;
		private readonly ISrsRegistry srsRegistry;
		private readonly ISrsTransformationService srsTransformationService;

		public MapBitmapExporter(IMapPainter mapPainter, IPainterFactory painterFactory, IBitmapRasterFileSaver bitmapRasterFileSaver, 
			IFileSystem fileSystem, IUserSettings userSettings,
			ISrsRegistry srsRegistry, ISrsTransformationService srsTransformationService)
		{
			this.mapPainter = mapPainter;
			this.painterFactory = painterFactory;
			this.bitmapRasterFileSaver = bitmapRasterFileSaver;
			this.fileSystem = fileSystem;
			this.userSettings = userSettings;
			this.srsRegistry = srsRegistry;
			this.srsTransformationService = srsTransformationService;
		}

		/// <summary>
		/// The returned raster keeps the final bitmap, which is not disposed here. generatedFiles
		/// is always a new list, so it starts empty and holds only the main file and the sidecars
		/// that were asked for.
		/// </summary>
		public IBitmapRaster Export(string fileName, IMap map, PrintingProjectionData printingProjectionData, 
			BitmapFileSaveSettings bitmapSaveSettings, MapBitmapExportingSettings exportSettings, out IList<string> generatedFiles)
		{
			generatedFiles = new List<string>();
            // The scaled viewport size is cast to int, which truncates fractions, so a width of
            // 1023.9 gives a 1023-pixel bitmap.
            int width = (int)printingProjectionData.Viewport.ScaledWidth;
            int height = (int)printingProjectionData.Viewport.ScaledHeight;
			Bitmap bitmap;

			try
			{
				bitmap = new Bitmap(width, height);
			} 
			catch(ArgumentException)
			{
				throw new MapBitmapExportingException("Could not generate the bitmap, it is probably too big.");
			}
			
			using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				// The painter lease is disposed before the Graphics object, so painting has
				// finished before the bitmap is used below.
				using(var painterLease = new FactoryLease<IGdiPainter>(painterFactory.CreateGdiPainter(), painterFactory))
				{
					painterLease.Obj.RenderingScale = printingProjectionData.RenderingScale;
					painterLease.Obj.SetGraphics(graphics, width, height, false);
					this.mapPainter.PaintMap(map, painterLease.Obj, null, new MapRenderingSettings());
				}
			}

			// The original full-size bitmap is disposed once the smaller copy exists, so only one
			// bitmap is passed on.
			if (exportSettings.SubpixelPrecision > 1)
			{
				Bitmap downsampledBitmap = DownsampleBitmap(bitmap, exportSettings.SubpixelPrecision);
				bitmap.Dispose();
				bitmap = downsampledBitmap;
			}

			BitmapRaster bitmapRaster = PrepareBitmapRaster(bitmap, printingProjectionData, exportSettings);
			bitmapRaster.FileName = fileName;
			// The main raster is saved before any sidecar, because each sidecar is created from
			// this same raster and adds its own path to generatedFiles after it.
			bitmapRasterFileSaver.Save(bitmapRaster, fileName, bitmapSaveSettings, generatedFiles);

			if (exportSettings.GenerateKml)
			{
				SaveKmlFile(bitmapRaster, generatedFiles);
			}

			if (exportSettings.GenerateOziMap)
			{
				SaveOziMapFile(bitmapRaster, generatedFiles);
			}

			if (exportSettings.GenerateWorldFile)
			{
				SaveWorldFile(bitmapRaster, generatedFiles);
			}

			return bitmapRaster;
		}

		private static Bitmap DownsampleBitmap(Bitmap originalBitmap, int subpixelPrecision)
		{
			return new SuperSampling().DownsampleBitmap(originalBitmap, subpixelPrecision);
		}

		private BitmapRaster PrepareBitmapRaster(Bitmap bitmap, PrintingProjectionData printingProjectionData, MapBitmapExportingSettings exportSettings)
		{
			BitmapGeorefData georefData = printingProjectionData.Projection.ConstructBitmapGeoref(srsRegistry, srsTransformationService);

			// The georeference is built for the full-size render, so the cell sizes get the same
			// factor given to DownsampleBitmap; precision 3 turns a cell width of 0.5 into 1.5.
			if (exportSettings.SubpixelPrecision > 1)
			{
				georefData.CellWidth *= exportSettings.SubpixelPrecision;
				georefData.CellHeight *= exportSettings.SubpixelPrecision;
			}

			GdiBitmap gdiBitmap = new GdiBitmap(bitmap);
			BitmapRaster bitmapRaster = new BitmapRaster(gdiBitmap, georefData);

			return bitmapRaster;
		}

		private void SaveKmlFile(IBitmapRaster bitmap, IList<string> generatedFiles)
		{
			KmlGeoreferenceFileType fileType = new KmlGeoreferenceFileType(srsTransformationService);
			KmlGeoreferenceFile kmlFile = (KmlGeoreferenceFile)fileType.CreateSidecarFile(bitmap);
			kmlFile.Save(fileSystem, generatedFiles);
		}

		private void SaveOziMapFile(IBitmapRaster bitmap, IList<string> generatedFiles)
		{
			OziExplorerMapFileType fileType = new OziExplorerMapFileType(userSettings, srsTransformationService);
			OziExplorerMapFile mapFile = (OziExplorerMapFile)fileType.CreateSidecarFile(bitmap);
			mapFile.Save(fileSystem, generatedFiles);
		}

		private void SaveWorldFile(IBitmapRaster bitmap, IList<string> generatedFiles)
		{
			WorldFileType fileType = new WorldFileType();
			WorldFile worldFile = (WorldFile)fileType.CreateSidecarFile(bitmap);
			worldFile.Save(fileSystem, generatedFiles);
		}
	}
}
