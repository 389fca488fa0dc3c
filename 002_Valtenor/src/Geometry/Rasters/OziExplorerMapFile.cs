/*
 * Writes an OziExplorer .map georeference file beside a bitmap. Save reads the projection name
 * from user settings, transforms the raster's bounding box to WGS 84 (SRID 4326) and splits each
 * bound into degrees and minutes. It then fills a fixed text template whose two calibration points
 * and four moving-map corners tie the image's pixel corners to those coordinates. The text is
 * written as ASCII to the bitmap's path with a .map extension, and that path is added to the
 * caller's list when a list is given. The bitmap, settings and transformation service are fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Props;
using Valtenor.Geometry.Infrastructure;
using Valtenor.Rasters;
using Valtenor.SpatialReferencing;

namespace Valtenor.Geometry.Rasters
{
	public class OziExplorerMapFile : IBitmapGeoreferenceSidecarFile
	{
		private readonly IUserSettings userSettings;
		private readonly IBitmapRaster bitmap;
		private readonly ISrsTransformationService srsTransformationService;

		public OziExplorerMapFile(IUserSettings userSettings, IBitmapRaster bitmap, ISrsTransformationService srsTransformationService)
		{
			this.userSettings = userSettings;
			this.bitmap = bitmap;
			this.srsTransformationService = srsTransformationService;
		}

		public void Save(IFileSystem fileSystem, IList<string> generatedFilesList)
		{
			// Only the bare file name goes into the template, so "out/tiles/map.png" is written as
			// "map.png", with no directory part.
			string shortBitmapFileName = Path.GetFileName(bitmap.FileName);
			// This value is copied verbatim into the Map Projection line; its registered default
			// is "Mercator".
			string prettyProjectionName = userSettings.Get<string>(ValtenorGeometryUserSettingsBuilder.SettingOziProjection);

			// All later coordinates come from this WGS 84 box, with longitude as X and latitude as
			// Y, in degrees. Only the box is transformed, not each pixel, so the image corners are
			// mapped straight onto the box corners.
			Bounds2 boundsInWgs84 = srsTransformationService.GetTransformation(bitmap.Srid, 4326).Transform(bitmap.RasterBbox.Bounds);

			int minLongitudeDegrees, maxLongitudeDegrees, maxLatitudeDegrees, minLatitudeDegrees;
			double minLongitudeMinutes, maxLongitudeMinutes, maxLatitudeMinutes, minLatitudeMinutes;
			// Each bound is split into the degree and minute parts used by the deg fields of
			// Point01 and Point02. The signs are stripped later with Math.Abs and written
			// separately through the Angular sign helpers.
			new Angular(boundsInWgs84.MinX).GetDm(out minLongitudeDegrees, out minLongitudeMinutes);
			new Angular(boundsInWgs84.MaxX).GetDm(out maxLongitudeDegrees, out maxLongitudeMinutes);
			new Angular(boundsInWgs84.MinY).GetDm(out minLatitudeDegrees, out minLatitudeMinutes);
			new Angular(boundsInWgs84.MaxY).GetDm(out maxLatitudeDegrees, out maxLatitudeMinutes);

			// Metres per pixel: 40030173.59 is the Earth circumference in metres used here, scaled
			// by the cosine of the centre latitude and by the longitude span as a fraction of 360
			// degrees, then divided by the pixel width. For example, a 1 degree span at the
			// equator over 1000 pixels gives about 111 m per pixel.
			double groundResolution = 40030173.59204114d * Math.Cos(GeometryUtils.Deg2Rad(boundsInWgs84.Center.Y)) * boundsInWgs84.DeltaX / 360.0 / bitmap.RasterWidth;

			// {0} and {1} take the image name. {2}-{7} hold latitude and longitude of the top-left
			// corner (max latitude, min longitude) for Point01 at pixel 0,0. {8} and {9} are the
			// width and height in pixels. {10}-{15} hold the bottom-right corner (min latitude,
			// max longitude) for Point02 at pixel width,height. {16}-{19} give min longitude, max
			// latitude, max longitude and min latitude in decimal degrees for the MMPLL corners,
			// clockwise from top-left to match MMPXY. {20} is the projection and {21} the ground
			// resolution.
			const string mapFileFormat =
@"OziExplorer Map Data File Version 2.2
{0} (Maperitive)
{1}
1 ,Map Code,
WGS 84,WGS 84,   0.0000,   0.0000,WGS 84
Reserved 1
Reserved 2
Magnetic Variation,,,E
Map Projection,{20},PolyCal,No,AutoCalOnly,No,BSBUseWPX,No
Point01,xy,    0,    0,in, deg,  {2},  {3},{4},  {5},  {6},{7}, grid,   ,           ,           ,N
Point02,xy, {8},  {9},in, deg,  {10},  {11},{12},  {13},  {14},{15}, grid,   ,           ,           ,N
Point03,xy,     ,     ,in, deg,    ,        ,N,    ,        ,E, grid,   ,           ,           ,N
Point04,xy,     ,     ,in, deg,    ,        ,N,    ,        ,E, grid,   ,           ,           ,N
Point05,xy,     ,     ,in, deg,    ,        ,N,    ,        ,E, grid,   ,           ,           ,N
Point06,xy,     ,     ,in, deg,    ,        ,N,    ,        ,E, grid,   ,           ,           ,N
Point07,xy,     ,     ,in, deg,    ,        ,N,    ,        ,E, grid,   ,           ,           ,N
Point08,xy,     ,     ,in, deg,    ,        ,N,    ,        ,E, grid,   ,           ,           ,N
Point09,xy,     ,     ,in, deg,    ,        ,N,    ,        ,E, grid,   ,           ,           ,N
Point10,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point11,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point12,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point13,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point14,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point15,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point16,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point17,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point18,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point19,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point20,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point21,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point22,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point23,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point24,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point25,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point26,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point27,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point28,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point29,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Point30,xy,     ,     ,in, deg,    ,        ,N,    ,        ,W, grid,   ,           ,           ,N
Projection Setup,,,,,,,,,,
Map Feature = MF ; Map Comment = MC     These follow if they exist
Track File = TF      These follow if they exist
Moving Map Parameters = MM?    These follow if they exist
MM0,Yes
MMPNUM,4
MMPXY,1,0,0
MMPXY,2,{8},0
MMPXY,3,{8},{9}
MMPXY,4,0,{9}
MMPLL,1,  {16},  {17}
MMPLL,2,  {18},  {17}
MMPLL,3,  {18},  {19}
MMPLL,4,  {16},  {19}
MM1B,{21}
MOP,Map Open Position,0,0
IWH,Map Image Width/Height,{8},{9}";

			// InvariantCulture keeps '.' as the decimal separator whatever the machine locale.
			// Argument positions must match the placeholder numbers; for example,
			// bitmap.RasterWidth at index 8 feeds Point02, MMPXY and IWH.
			string mapFileContents = string.Format(CultureInfo.InvariantCulture, mapFileFormat,
				shortBitmapFileName, shortBitmapFileName, Math.Abs(maxLatitudeDegrees), Math.Abs(maxLatitudeMinutes),
				Angular.GetLatitudeSign(boundsInWgs84.MaxY), Math.Abs(minLongitudeDegrees), Math.Abs(minLongitudeMinutes),
				Angular.GetLongitudeSign(boundsInWgs84.MinX), bitmap.RasterWidth, bitmap.RasterHeight, Math.Abs(minLatitudeDegrees),
				Math.Abs(minLatitudeMinutes), Angular.GetLatitudeSign(boundsInWgs84.MinY), Math.Abs(maxLongitudeDegrees), Math.Abs(maxLongitudeMinutes),
				Angular.GetLongitudeSign(boundsInWgs84.MaxX), boundsInWgs84.MinX, boundsInWgs84.MaxY, boundsInWgs84.MaxX, boundsInWgs84.MinY,
			    prettyProjectionName, groundResolution);
			// ChangeExtension swaps only the last extension, so "tiles/map.png" becomes
			// "tiles/map.map" in the image's own folder.
			string mapFilePath = Path.ChangeExtension(bitmap.FileName, ".map");
			fileSystem.WriteFile(mapFilePath, mapFileContents, Encoding.ASCII);
			// The list is optional; passing null only skips reporting the written path.
			if (generatedFilesList != null)
			{
				generatedFilesList.Add(mapFilePath);
			}
		}
	}
}
