namespace VELTATIA.TRS.Viewer.UserManagement.Tests
{
	using System.Collections.Generic;
	using System.IO;
	using Mono.Data.Sqlite;
	using VELTATIA.TRS.Common.Security.Cryptography;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;
	using Xunit;

	/// <summary>
	/// A test on a fresh database: the library's default database file is deleted before each test.
	/// </summary>
	public abstract class DatabaseTest
	{
		protected const string DatabaseFile = "viewer.db";

		protected readonly UserGroupBusiness _userGroups = new UserGroupBusiness(new UserGroupDBAccess(false));

		protected DatabaseTest()
		{
			File.Delete(DatabaseFile);
		}

		protected long AddViewerUser(string name, string password, string domain = "")
		{
			long key = _userGroups.AddUser(new TrsVwrUser() { Name = name, Domain = domain, Password = new DesEncode(password, false, name).EncryptValue });
			Assert.True(key > 0);
			return key;
		}

		protected long AddGroup(string name, params long[] userKeys)
		{
			long key = _userGroups.AddGroup(new TrsVwrGroup() { Name = name });
			Assert.True(_userGroups.AddUser2Group(key, new List<long>(userKeys)));
			return key;
		}

		/// <summary>
		/// Runs SQL as the rest of the viewer would, and gives the first value back.
		/// </summary>
		protected static object Sql(string sql)
		{
			using (var connection = new SqliteConnection("Data Source=" + DatabaseFile))
			{
				connection.Open();
				using (var command = connection.CreateCommand())
				{
					command.CommandText = sql;
					return command.ExecuteScalar();
				}
			}
		}
	}
}
