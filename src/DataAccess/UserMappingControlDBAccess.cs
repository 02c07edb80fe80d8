/*
 * Reads and writes user_mapping rows. Each links a viewer user key to an account on a DMS volume,
 * with a mapped user name and an encrypted password. Lookups go by user, by user and DMS, or by
 * row key. ReadMapping maps columns by the ordinal order MappingColumns lists.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VELTATIA.TRS.Viewer.DataAccess;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.DataAccess
{
	/// <summary>
	/// Stores the DMS accounts of the users in SQLite.
	/// </summary>
	public class UserMappingControlDBAccess : BaseDBAccess, IUserMappingControlDBAccess
	{
		private const string MappingColumns = "SELECT id, user_key, dms, volume, mapped_user_name, encrypted_password FROM user_mapping ";

		/// <summary>
		/// Initializes a new instance of the <see cref="UserMappingControlDBAccess"/> class.
		/// </summary>
		/// <param name="isTransaction">if set to <c>true</c> writes run in a transaction.</param>
		public UserMappingControlDBAccess(bool isTransaction)
			: base(isTransaction)
		{
		}

		/// <inheritdoc/>
		public List<UserMapping> GetUserMapping(long userKey)
		{
			// Returns an empty list when the user has no mappings.
			return Query(MappingColumns + "WHERE user_key = @p0", ReadMapping, userKey);
		}

		/// <inheritdoc/>
		public List<UserMapping> GetUserMapping(TrsVwrUser user)
		{
			// Only the user's ID is used.
			return GetUserMapping(user.ID);
		}

		/// <inheritdoc/>
		public List<UserMapping> GetUserMapping(long userKey, string dmsDriver)
		{
			return Query(MappingColumns + "WHERE user_key = @p0 AND dms = @p1", ReadMapping, userKey, dmsDriver);
		}

		/// <inheritdoc/>
		public UserMapping GetUserMappingbyKey(long key)
		{
			return Query(MappingColumns + "WHERE id = @p0", ReadMapping, key).FirstOrDefault();
		}

		/// <inheritdoc/>
		public bool InsertUserMapping(UserMapping mapping)
		{
			// The row key comes from the database; mapping.Key is not written here.
			return Insert("INSERT INTO user_mapping (user_key, dms, volume, mapped_user_name, encrypted_password) VALUES (@p0, @p1, @p2, @p3, @p4)",
				mapping.UserKey, mapping.Dms, mapping.Volume, mapping.MappedUserName, mapping.EncryptedPassword) > 0;
		}

		/// <inheritdoc/>
		public bool UpdateUserMapping(UserMapping mapping)
		{
			// user_key is not in the SET list, so an update never moves a mapping to another user.
			return ExecuteNonQuery("UPDATE user_mapping SET dms = @p1, volume = @p2, mapped_user_name = @p3, encrypted_password = @p4 WHERE id = @p0",
				mapping.Key, mapping.Dms, mapping.Volume, mapping.MappedUserName, mapping.EncryptedPassword) > 0;
		}

		/// <inheritdoc/>
		public bool DeleteUserMapping(long key)
		{
			return ExecuteNonQuery("DELETE FROM user_mapping WHERE id = @p0", key) > 0;
		}

		/// <summary>
		/// mapped_user_name and encrypted_password come back as null when stored as null, while dms
		/// and volume are read with GetString.
		/// </summary>
		private static UserMapping ReadMapping(IDataRecord record)
		{
			return new UserMapping()
			{
				Key = record.GetInt64(0),
				UserKey = record.GetInt64(1),
				Dms = record.GetString(2),
				Volume = record.GetString(3),
				MappedUserName = record[4] as string,
				EncryptedPassword = record[5] as string
			};
		}
	}
}
