/*
 * Static helpers for working with SQLite through ADO.NET: getting the provider factory, building
 * connection strings, reading whole BLOB columns, and copying the provider assembly that matches
 * the running process's bitness.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Data.Common;

namespace Valtenor.Rdbms
{
	public static class SqliteHelper
	{
		public static DbProviderFactory SqliteProviderFactory
		{
			get
			{
				// Looked up by invariant name on every access; this needs the provider to be
				// registered with DbProviderFactories.
				return DbProviderFactories.GetFactory("System.Data.SQLite");
			}
		}

		public static string ConstructConnectionString(string sqliteFileName, bool failIfMissing)
		{
			// For ("a.db", true) this gives "Data Source=a.db;FailIfMissing=True".
			return string.Format(CultureInfo.InvariantCulture, "Data Source={0};FailIfMissing={1}", sqliteFileName, failIfMissing);
		}
		
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public static byte[] GetBlob(this IDataReader reader, int field)
		{
			using (MemoryStream str = new MemoryStream())
			{
				using (BinaryWriter writer = new BinaryWriter(str))
				{
					const int BUFF_SIZE = 1000;
					byte[] buffer = new byte[BUFF_SIZE];
					long dataIndex = 0;
					while(true)
					{
						// Reads in 1000-byte chunks until one comes back short: a 2500-byte BLOB
						// takes reads of 1000, 1000 and 500, while an exact 2000 needs a third
						// read that returns 0.
						long bytesRead = reader.GetBytes(field, dataIndex, buffer, 0, BUFF_SIZE);
						writer.Write(buffer, 0, (int) bytesRead);
						if (bytesRead != BUFF_SIZE)
							break;
						dataIndex += bytesRead;
					}
					
					writer.Flush();
					return str.ToArray();
				}
			}
		}
		
		public static void DeployAssembly(string sqliteSourcePath, string destinationDir)
		{
			// first determine the architecture
			string arch = IntPtr.Size == 4 ? "x86" : "x64";

			string sqliteAssemblyFileName = string.Format(CultureInfo.InvariantCulture, @"SQLite\{0}\System.Data.SQLite.dll", arch);

			// This path, under the source directory, is the file that is copied from.
			string destFileName = Path.Combine(sqliteSourcePath, sqliteAssemblyFileName);
			try
			{
				// Overwrites any existing copy; an IOException, including a missing source file,
				// is ignored, while other exceptions propagate.
				File.Copy(destFileName, Path.Combine(destinationDir, "System.Data.SQLite.dll"), true);
			}
			catch (IOException)
			{
				// ignore
			}
		}

	}
}
