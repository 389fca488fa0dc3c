/*
 * Writes the metadata tables of a SQLite spatial database over a connection the caller supplies
 * and keeps open. One table holds the storage version, and another lists each feature table with
 * its type, version, SRID and bounding box. The tables must exist before entries are added.
 */
using System;
using System.Data;
using Valtenor.Geometry;

namespace Valtenor.Rdbms
{
	public class SqliteSpatialStorage
	{
		readonly IDbConnection dbConnection;

		public SqliteSpatialStorage(IDbConnection dbConnection)
		{
			this.dbConnection = dbConnection;
		}
		
		/// <summary>
		/// CREATE uses IF NOT EXISTS, but the insert is unconditional, so every call adds another
		/// row with version "1.0".
		/// </summary>
		public void CreateHeaderTable()
		{
			using(IDbCommand command = dbConnection.CreateCommand())
			{
				command.CommandText = "CREATE TABLE IF NOT EXISTS Header (Version TEXT NOT NULL)";
				command.ExecuteNonQuery();
			}

			using (IDbCommand command = dbConnection.CreateCommand())
			{
				command.CommandText = "INSERT INTO Header (Version) VALUES (@version)";
				IDataParameter versionParam = command.CreateParameter();
				versionParam.ParameterName = "@version";
				versionParam.Value = "1.0";
				command.Parameters.Add(versionParam);
				command.ExecuteNonQuery();
			}
		}

		public void CreateDirectoryTable()
		{
			using (IDbCommand command = dbConnection.CreateCommand())
			{
				// The bounding-box columns are nullable REAL, while the type, table name, version
				// and SRID are required.
				command.CommandText = "CREATE TABLE IF NOT EXISTS Directory (FeatureType TEXT NOT NULL, TableName TEXT NOT NULL, Version TEXT NOT NULL, Srid INTEGER NOT NULL, MinX REAL, MinY REAL, MaxX REAL, MaxY REAL)";
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The SRID is taken from bbox, so bbox must be non-null; the same table name can be listed
		/// more than once, because nothing checks for duplicates.
		/// </summary>
		public void AddDirectoryEntry(string featureType, string tableName, string version, BoundingBox bbox)
		{
			using (IDbCommand command = dbConnection.CreateCommand())
			{
				command.CommandText = "INSERT INTO Directory (FeatureType, TableName, Version, Srid, MinX, MinY, MaxX, MaxY) VALUES (@featureType, @tableName, @version, @srid, @minX, @minY, @maxX, @maxY)";
				// One variable is reused, but a new parameter object is created for each
				// placeholder before it is added.
				IDataParameter param = command.CreateParameter();

				param.ParameterName = "@featureType";
				param.Value = featureType;
				command.Parameters.Add(param);

				param = command.CreateParameter();
				param.ParameterName = "@tableName";
				param.Value = tableName;
				command.Parameters.Add(param);

				param = command.CreateParameter();
				param.ParameterName = "@version";
				param.Value = version;
				command.Parameters.Add(param);

				param = command.CreateParameter();
				param.ParameterName = "@srid";
				param.Value = bbox.Srid;
				command.Parameters.Add(param);

				param = command.CreateParameter();
				param.ParameterName = "@minX";
				param.Value = bbox.Bounds.MinX;
				command.Parameters.Add(param);

				param = command.CreateParameter();
				param.ParameterName = "@minY";
				param.Value = bbox.Bounds.MinY;
				command.Parameters.Add(param);

				param = command.CreateParameter();
				param.ParameterName = "@maxX";
				param.Value = bbox.Bounds.MaxX;
				command.Parameters.Add(param);

				param = command.CreateParameter();
				param.ParameterName = "@maxY";
				param.Value = bbox.Bounds.MaxY;
				command.Parameters.Add(param);

				command.ExecuteNonQuery();
			}
		}
	}
}
