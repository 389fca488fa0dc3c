/*
 * Wraps an MBTiles SQLite file named by its path. CreateSchema makes the parent directory and the
 * empty metadata and tiles tables. FillMetadata bulk-inserts name and value pairs, GetMetadata
 * reads them back, and GetTileRawData fetches one tile blob. Each of these opens and disposes its
 * own connection. OpenConnection instead returns an open one, and OpenSession wraps this file in a
 * new MBTilesFileSession for the saver. CreateSchema passes false as the second connection-string
 * argument, where every other method passes true.
 */
using System.Data.Common;
using System.IO;
using Valtenor.Rdbms;
using Valtenor.Common.FileSystem;

namespace Karta.Services.Tiling.MBTiles
{
	public class MBTilesFile : IMBTilesFile
	{
		public MBTilesFile(string fileName, IFileSystem fileSystem)
		{
			this.fileName = fileName;
			this.fileSystem = fileSystem;
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
		}

		public void CreateSchema()
		{
			// The directory has to exist before SQLite can create the file inside it.
			fileSystem.EnsureDirectoryExists(Path.GetDirectoryName(fileName));
			using (var connection = SqliteHelper.SqliteProviderFactory.CreateConnection()) {
				connection.ConnectionString = SqliteHelper.ConstructConnectionString(fileName, false);
				connection.Open();
				using (var command = connection.CreateCommand()) {
					// The tables have no key or index, so nothing stops duplicate tiles or names,
					// and plain CREATE TABLE fails if the schema already exists.
					command.CommandText = "CREATE TABLE metadata (name text, value text); " +
											 "CREATE TABLE tiles (zoom_level integer, tile_column integer, tile_row integer, tile_data blob);"
										 ;
					command.ExecuteNonQuery();
				}
			}
		}

		public void Delete()
		{
			fileSystem.DeleteFile(fileName, false);
		}

		public void FillMetadata(MBTilesMetadata metadata)
		{
			var providerFactory = SqliteHelper.SqliteProviderFactory;
			using (var connection = providerFactory.CreateConnection()) {
				connection.ConnectionString = SqliteHelper.ConstructConnectionString(fileName, true);
				connection.Open();
				// The lambda adds one DataTable row per metadata entry, with the name in column 0
				// and the value in column 1, matching the SELECT's columns and @param1 and
				// @param2.
				DBBulkProcessor.BulkInsert(providerFactory, connection, "SELECT name, value FROM metadata", "INSERT INTO metadata (name, value) VALUES (@param1, @param2)",
					     dt =>
					     {
						     foreach (var keyValuePair in metadata.Values) {
							     var row = dt.NewRow();
							     int col = 0;
							     row[col++] = keyValuePair.Key;
							     row[col++] = keyValuePair.Value;
							     dt.Rows.Add(row);
						     }
					     });
			}
		}
		
		public MBTilesMetadata GetMetadata()
		{
			var providerFactory = SqliteHelper.SqliteProviderFactory;
			var metadata = new MBTilesMetadata();
			using (var connection = providerFactory.CreateConnection()) {
				connection.ConnectionString = SqliteHelper.ConstructConnectionString(fileName, true);
				connection.Open();
				using (var command = connection.CreateCommand()) {
					command.CommandText = "SELECT name, value FROM metadata";
					using (var reader = command.ExecuteReader()) {
						while (reader.Read()) {
							// Both columns are read as strings, so a NULL name or value makes
							// GetString throw.
							metadata.AddValue(reader.GetString(0), reader.GetString(1));
						}
					}
				}
			}
			return metadata;
		}

		/// <summary>
		/// Returns the data of the tile at the zoom, column and row (a TMS row, as the tiles are
		/// stored), or null when the table has no such tile.
		/// </summary>
		public byte[] GetTileRawData(int zoom, int x, int y)
		{
			using (var connection = SqliteHelper.SqliteProviderFactory.CreateConnection()) {
				connection.ConnectionString = SqliteHelper.ConstructConnectionString(fileName, true);
				connection.Open();
				using (var command = connection.CreateCommand()) {
					command.CommandText = "SELECT tile_data FROM tiles WHERE zoom_level = @zoom AND tile_column = @x AND tile_row = @y";
					// The three values are bound as named parameters rather than written into the
					// SQL text.
					foreach (var value in new[] { new { Name = "@zoom", Value = zoom }, new { Name = "@x", Value = x }, new { Name = "@y", Value = y } }) {
						var parameter = command.CreateParameter();
						parameter.ParameterName = value.Name;
						parameter.Value = value.Value;
						command.Parameters.Add(parameter);
					}
					using (var reader = command.ExecuteReader()) {
						// Since the table can hold duplicates, only the first matching row's blob
						// is returned.
						while (reader.Read()) {
							return SqliteHelper.GetBlob(reader, 0);
						}
					}
				}
			}
			return null;
		}

		public IMBTilesFileSession OpenSession()
		{
			return new MBTilesFileSession(this);
		}

		/// <summary>
		/// The caller owns the returned open connection and must dispose it.
		/// </summary>
		public System.Data.IDbConnection OpenConnection()
		{
			var connection = SqliteHelper.SqliteProviderFactory.CreateConnection();
			connection.ConnectionString = SqliteHelper.ConstructConnectionString(fileName, true);
			connection.Open();
			return connection;
		}

		private readonly string fileName;
		private readonly IFileSystem fileSystem;
	}
}
