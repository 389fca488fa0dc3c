/*
 * Converts contour sets to and from shapefiles on the given file system. Each elevation becomes
 * one polyline shape, with a float attribute named by ElevationFieldName. StoreContours builds the
 * shapefile with ConstructShapefileFromContours and writes it. FetchContours reads the whole file
 * and passes it to ExtractContoursFromShapefile, which keeps only elevations that are multiples of
 * the requested interval. Shape i and attribute record i describe the same elevation, and
 * extraction relies on that pairing.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Valtenor.Common.FileSystem;
using Valtenor.DemLibrary.Isohypses;
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;
using Valtenor.Geometry.ExternalFormats.Dbase;
using Valtenor.Geometry.ExternalFormats.Shapefiles;

namespace Karta.DataSources.Contours {
	public class ContoursAsShapefileDataSource:IContoursDataSource {
		#region Constructors
		public ContoursAsShapefileDataSource(string fileName, IFileSystem fileSystem) {
			this.fileName=fileName;
			this.fileSystem=fileSystem;
		}
		#endregion

		#region IContoursDataSource Members
		public IContoursSet FetchContours(double elevationInterval, BoundingBox bbox) {
			return ExtractContoursFromShapefile(new ShapefileReader(fileSystem, new DbaseFileReader(fileSystem)).Read(fileName), elevationInterval);
		}

		public void StoreContours(IContoursSet contours) {
			var shp=ConstructShapefileFromContours(contours);
			var shpWriter=new ShapefileWriter(fileSystem, new DbaseFileWriter(fileSystem));
			shpWriter.Write(shp, fileName);
		}
		#endregion

		#region Static methods
		public static ShapefileFile ConstructShapefileFromContours(IContoursSet contours) {
			var result=new ShapefileFile();
			result.Attributes=new DbaseDatabase();
			// The elevation field is the only field created, so it sits at index 0, which
			// attrRecord[0] below depends on.
			var elevationField=result.Attributes.CreateField(ElevationFieldName);
			elevationField.FieldType=DbaseFieldType.Float;
			elevationField.FieldLength=10;
			elevationField.DecimalCount=10;

			foreach(var contoursOfCurrentElevation in contours.EnumerateElevations()) {
				var currentPoints=new PointD2List();
				var linesStartIndices=new List<int>();
				foreach(var currentContourLine in contoursOfCurrentElevation.EnumerateLines()) {
					// Parts holds the start index of each line in the shared point list; lines of
					// 3 and 4 points give Parts {0, 3} over 7 points.
					linesStartIndices.Add(currentPoints.PointsCount);
					currentPoints.AddPoints(currentContourLine.Points);
				}
				var currentPolyline=new PolyLine();
				currentPolyline.Parts=linesStartIndices.ToArray();
				currentPolyline.Points=currentPoints;
				result.AddShape(currentPolyline);

				var attrRecord=new DbaseRecord(result.Attributes);
				attrRecord[0]=contoursOfCurrentElevation.Elevation;
				result.Attributes.AddRecord(attrRecord);
			}
			return result;
		}

		[SuppressMessage("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
		public static IContoursSet ExtractContoursFromShapefile(ShapefileFile shapefile, double elevationInterval) {
			var contours=new ContoursSet();
			int elevationFieldIdx=shapefile.Attributes.GetFieldByName(ElevationFieldName).FieldIndex;
			for(int shp=0; shp<shapefile.ShapesCount; shp++) {
				var currentShape=shapefile.Shapes[shp];
				if(currentShape is PolyLine) {
					var elevation=System.Convert.ToDouble(shapefile.Attributes.Records[shp][elevationFieldIdx], System.Globalization.CultureInfo.InvariantCulture);
					// Keeps only elevations on the interval grid: with interval 50, elevation 100
					// leaves remainder 0 and is kept, while 125 leaves 25 and is skipped.
					if(!MathExt.IsNotZero(elevation%elevationInterval)) {
						var currentPolyline=(PolyLine)currentShape;
						// Each part of the polyline becomes its own contour line at that
						// elevation.
						for(int part=0; part<currentPolyline.Parts.Length; part++) {
							var contour=new ContourLineAsPolyline(elevation, currentPolyline.ExtractPointsForPart(part));
							contours.AddContour(contour);
						}
					}
				}
			}
			return contours;
		}
		#endregion

		public const string ElevationFieldName="ele";
		private readonly string fileName;
		private readonly IFileSystem fileSystem;
	}
}
