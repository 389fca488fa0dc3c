/*
 * Reads and writes a contours set in an SQLite file. The file holds a one-row metadata table with
 * the grid origin and cell size. A second table holds one row per line, with its elevation,
 * movement count, encoded definition and bounds. FetchContours reads the metadata first, because
 * every stored line is decoded against that origin and cell size. StoreContours replaces the file,
 * writes the spatial header and directory, then the metadata taken from the first line, and
 * bulk-inserts all lines.
 */
using System;
using System.Data;
using Valtenor.Common.FileSystem;
using Valtenor.Common.Misc;
using Valtenor.Geometry;
using Valtenor.Geometry.Contours;
using Valtenor.DemLibrary.Isohypses;
using Valtenor.Rdbms;

namespace Karta.DataSources.Contours
{
	public class ContoursInSqliteDataSource : IContoursDataSource
	{
		public ContoursInSqliteDataSource(string fileName, IFileSystem fileSystem)
		{
			this.fileName = fileName;
			this.fileSystem = fileSystem;
		}

		public IContoursSet FetchContours(double elevationInterval, BoundingBox bbox)
		{
			ContoursSet result = new ContoursSet(bbox.Srid);

			using (var conn = SqliteHelper.SqliteProviderFactory.CreateConnection())
			{
				conn.ConnectionString = SqliteHelper.ConstructConnectionString(fileName, true);
				conn.Open();

				IPointD2 origin = null;
				double cellWidth = 0.0, cellHeight = 0.0;

				using (var cmd = conn.CreateCommand())
				{
					cmd.CommandText = "SELECT OriginX, OriginY, CellWidth, CellHeight FROM ContoursMetaData";

					using (var reader = cmd.ExecuteReader())
					{
						// If the metadata table has more than one row, the values from the last
						// row read are kept.
						while (reader.Read())
						{
							origin = new PointD2(reader.GetDouble(0), reader.GetDouble(1));
							cellWidth = reader.GetDouble(2);
							cellHeight = reader.GetDouble(3);
						}

						// An empty metadata table means lines cannot be decoded, so the file is
						// rejected as an invalid format.
						if (origin == null)
						{
							throw new InvalidFileFormatException("Contours SQLite", "Contours metadata is missing");
						}
					}
				}

				using (var cmd = conn.CreateCommand())
				{
					// Only lines whose elevation is a multiple of the interval are read; for
					// example, with an interval of 10, rows at 100 and 110 are returned and a row
					// at 105 is not.
					string selectClause = "SELECT Elevation, Movements, Definition FROM Contours WHERE Elevation % @ele = 0";
					cmd.CommandText = selectClause;
					cmd.CommandType = CommandType.Text;

					var param = cmd.CreateParameter();
					param.ParameterName = "@ele";
					param.Value = elevationInterval;
					cmd.Parameters.Add(param);

					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							double elevation = reader.GetDouble(0);
							int movements = reader.GetInt32(1);
							byte[] blob = SqliteHelper.GetBlob(reader, 2);
							IsohypseDefinition line = new IsohypseDefinition(elevation, origin, cellWidth, cellHeight, movements, blob);
							// Decoded lines with fewer than three points are left out of the
							// result.
							if (line.Points.PointsCount >= 3)
							{
								result.AddContour(line);
							}
						}
					}
				}
			}
			return result;
		}

		public void StoreContours(IContoursSet contours)
		{
			var factory = SqliteHelper.SqliteProviderFactory;
			// Any existing file at this path is deleted first, so a store always starts from an
			// empty database.
			fileSystem.DeleteFile(fileName, false);
			using (var conn = factory.CreateConnection())
			{
				conn.ConnectionString = SqliteHelper.ConstructConnectionString(fileName, false);
				conn.Open();

				SqliteSpatialStorage storage = new SqliteSpatialStorage(conn);
				storage.CreateHeaderTable();
				storage.CreateDirectoryTable();
				// The directory entry records the set's bounding box under the name "contours".
				storage.AddDirectoryEntry("contours", "Contours", "1.0", contours.BoundingBox);

				using (var cmd = conn.CreateCommand())
				{
					cmd.CommandText = "CREATE TABLE ContoursMetaData (OriginX REAL NOT NULL, OriginY REAL NOT NULL, CellWidth REAL NOT NULL, CellHeight REAL NOT NULL)";
					cmd.ExecuteNonQuery();
				}

				using (var cmd = conn.CreateCommand())
				{
					cmd.CommandText = "INSERT INTO ContoursMetaData (OriginX, OriginY, CellWidth, CellHeight) VALUES (@originX, @originY, @cellWidth, @cellHeight)";
					IDbDataParameter p;
					// Origin and cell size are taken from the first line found, so all lines in
					// the set are stored as if they share that grid. An empty set makes this throw
					// after the header and directory tables have already been created.
					IsohypseDefinition sample = GetSampleContourLine(contours);
					p = cmd.CreateParameter();
					p.ParameterName = "@originX";
					p.Value = sample.Origin.X;
					cmd.Parameters.Add(p);
					p = cmd.CreateParameter();
					p.ParameterName = "@originY";
					p.Value = sample.Origin.Y;
					cmd.Parameters.Add(p);
					p = cmd.CreateParameter();
					p.ParameterName = "@cellWidth";
					p.Value = sample.CellWidth;
					cmd.Parameters.Add(p);
					p = cmd.CreateParameter();
					p.ParameterName = "@cellHeight";
					p.Value = sample.CellHeight;
					cmd.Parameters.Add(p);
					cmd.ExecuteNonQuery();
				}

				using (var cmd = conn.CreateCommand())
				{
					cmd.CommandText = "CREATE TABLE Contours (Elevation REAL NOT NULL, Movements INTEGER NOT NULL, Definition BLOB NOT NULL, MinX REAL NOT NULL, MinY REAL NOT NULL, MaxX REAL NOT NULL, MaxY REAL NOT NULL)";
					cmd.ExecuteNonQuery();
				}

				// The delegate fills rows in the same column order as the SELECT and INSERT lists,
				// and the index i walks that order: elevation, movements, definition, then min and
				// max X and Y.
				DBBulkProcessor.BulkInsert(factory, conn, "SELECT Elevation, Movements, Definition, MinX, MinY, MaxX, MaxY FROM Contours", "INSERT INTO Contours (Elevation, Movements, Definition, MinX, MinY, MaxX, MaxY) VALUES (@param1, @param2, @param3, @param4, @param5, @param6, @param7)", 
				                   delegate(DataTable dt) {
				                   	foreach (IContoursForElevation contour in contours.EnumerateElevations())
				                   	{
				                   		foreach (IsohypseDefinition line in contour.EnumerateLines())
				                   		{
				                   			DataRow dr = dt.NewRow();
				                   			int i = 0;
				                   			Bounds2 bounds = line.Bounds;
				                   			dr[i++] = contour.Elevation;
				                   			dr[i++] = line.MovementsCount;
				                   			dr[i++] = line.Data;
				                   			dr[i++] = bounds.MinX;
				                   			dr[i++] = bounds.MinY;
				                   			dr[i++] = bounds.MaxX;
				                   			dr[i++] = bounds.MaxY;
				                   			dt.Rows.Add(dr);
				                   		}
				                   	}
				                   });
			}
		}

		private static IsohypseDefinition GetSampleContourLine(IContoursSet contours)
		{
			foreach (var contour in contours.EnumerateElevations())
			{
				foreach (var line in contour.EnumerateLines())
				{
					// Each line must actually be an IsohypseDefinition; a line of another type
					// makes this cast throw InvalidCastException.
					return (IsohypseDefinition)line;
				}
			}
			throw new InvalidOperationException("The contours set contains no contour lines.");
		}

		private readonly string fileName;
		private readonly IFileSystem fileSystem;
	}
}
