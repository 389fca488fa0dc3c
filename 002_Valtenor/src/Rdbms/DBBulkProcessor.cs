/*
 * Inserts rows in one transaction through a data adapter. The select text gives the table schema
 * and the existing rows, the caller's action adds rows, and the adapter sends the added rows
 * through a builder-derived insert command whose SQL text is replaced by the caller's.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Globalization;

namespace Valtenor.Rdbms
{
	public static class DBBulkProcessor
	{
		public static void BulkInsert(DbProviderFactory dbProviderFactory, IDbConnection connection, string selectCommandText, string insertCommandText, Action<System.Data.DataTable> fillTableAction)
		{
			using(IDbTransaction trans = connection.BeginTransaction())
			{
				using(DbDataAdapter adapter = dbProviderFactory.CreateDataAdapter())
				{
					using(IDbCommand selectCommand = connection.CreateCommand())
					{
						selectCommand.Transaction = trans;
						selectCommand.CommandText = selectCommandText;

						adapter.SelectCommand = (DbCommand) selectCommand;
						using(DbCommandBuilder builder = dbProviderFactory.CreateCommandBuilder())
						{
							builder.DataAdapter = adapter;

							// register insert command
							DbCommand insertCommand = adapter.InsertCommand = (DbCommand) ((ICloneable) builder.GetInsertCommand()).Clone();
							try
							{
								// The builder-generated parameters are kept; only the SQL text is
								// replaced, so insertCommandText is expected to use those
								// parameters.
								adapter.InsertCommand.CommandText = insertCommandText;

								// Unhooks the builder from the adapter so that Update runs the
								// InsertCommand set above.
								builder.DataAdapter = null;

								using(System.Data.DataTable table = new System.Data.DataTable())
								{
									table.Locale = CultureInfo.InvariantCulture;

									// Fill loads rows as Unchanged, so Update sends only the rows
									// the action adds.
									adapter.Fill(table);
									fillTableAction(table);
									adapter.Update(table);
								}
							}
							finally
							{
								if (insertCommand != null)
									((IDisposable) insertCommand).Dispose();
							}
						}
					}
				}

				// Reached only if every step succeeded; an exception before it leaves the
				// transaction uncommitted when it is disposed.
				trans.Commit();
			}
		}
	}
}
