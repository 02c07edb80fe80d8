using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using VELTATIA.TRS.Viewer.Configuration;
using VELTATIA.TRS.Viewer.DataAccess.Interface;

namespace VELTATIA.TRS.Viewer.DataAccess
{
	/// <summary>
	/// The connection to the viewer's SQLite database and the transaction of a data access.
	/// With a transaction, the first write opens one that <see cref="HandleTransaction"/> commits
	/// and <see cref="Rollback"/> undoes; without, every statement stands alone.
	/// </summary>
	public abstract class BaseDBAccess : IBaseDBAccess
	{
		#region Class Members.

		private readonly bool _isTransaction;

		private SqliteConnection _connection;

		private SqliteTransaction _transaction;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseDBAccess"/> class.
		/// </summary>
		/// <param name="isTransaction">if set to <c>true</c> writes run in a transaction.</param>
		protected BaseDBAccess(bool isTransaction)
		{
			_isTransaction = isTransaction;
		}

		#region Transaction.

		/// <summary>
		/// Undoes the writes of the open transaction; does nothing when none is open.
		/// </summary>
		public void Rollback()
		{
			if (_transaction != null)
			{
				_transaction.Rollback();
				CloseTransaction();
			}
		}

		/// <summary>
		/// Commits the open transaction; does nothing when none is open.
		/// </summary>
		public void HandleTransaction()
		{
			if (_transaction != null)
			{
				_transaction.Commit();
				CloseTransaction();
			}
		}

		private void CloseTransaction()
		{
			_transaction.Dispose();
			_transaction = null;
			_connection.Dispose();
			_connection = null;
		}

		#endregion

		#region Statements.

		/// <summary>
		/// Runs a write; the values are bound to @p0, @p1, ...
		/// </summary>
		/// <returns>The number of rows changed.</returns>
		protected int ExecuteNonQuery(string sql, params object[] values)
		{
			return Execute(true, sql, values, command => command.ExecuteNonQuery());
		}

		/// <summary>
		/// Runs an insert; the values are bound to @p0, @p1, ...
		/// </summary>
		/// <returns>The key of the new row; -1 when none was inserted.</returns>
		protected long Insert(string sql, params object[] values)
		{
			return Execute(true, sql, values, command =>
			{
				if (command.ExecuteNonQuery() == 0)
				{
					return -1L;
				}

				command.CommandText = "SELECT last_insert_rowid()";
				command.Parameters.Clear();
				return Convert.ToInt64(command.ExecuteScalar());
			});
		}

		/// <summary>
		/// Runs a query; the values are bound to @p0, @p1, ...
		/// </summary>
		/// <returns>One item a row.</returns>
		protected List<T> Query<T>(string sql, Func<IDataRecord, T> read, params object[] values)
		{
			return Execute(false, sql, values, command =>
			{
				List<T> result = new List<T>();
				using (IDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						result.Add(read(reader));
					}
				}

				return result;
			});
		}

		private T Execute<T>(bool isWrite, string sql, object[] values, Func<SqliteCommand, T> run)
		{
			SqliteConnection connection = _connection ?? OpenConnection();
			try
			{
				if (isWrite && _isTransaction && _transaction == null)
				{
					_connection = connection;
					_transaction = connection.BeginTransaction();
				}

				using (SqliteCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					command.Transaction = _transaction;
					for (int i = 0; i < values.Length; i++)
					{
						command.Parameters.AddWithValue("@p" + i, values[i]);
					}

					return run(command);
				}
			}
			finally
			{
				if (connection != _connection)
				{
					connection.Dispose();
				}
			}
		}

		/// <summary>
		/// Opens a connection, applying the schema to a database that has no tables yet.
		/// </summary>
		private static SqliteConnection OpenConnection()
		{
			SqliteConnection connection = new SqliteConnection(ViewerAppSettings.GetConnectionString());
			connection.Open();
			using (SqliteCommand command = connection.CreateCommand())
			{
				command.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table'";
				if (Convert.ToInt64(command.ExecuteScalar()) == 0)
				{
					using (StreamReader reader = new StreamReader(typeof(BaseDBAccess).Assembly.GetManifestResourceStream("Schema.sql")))
					{
						command.CommandText = reader.ReadToEnd();
					}

					command.ExecuteNonQuery();
				}
			}

			return connection;
		}

		#endregion
	}
}
