/*
 * Keeps users and groups in one user_group table, told apart by a type column holding the USER or
 * GROUP object type code. group_member links groups to users, and user_preference holds name-value
 * settings per user. Removal is soft: rows get is_deleted = 1, and nearly every read filters them
 * out. Users are matched by a full name built in SQL, always compared case-insensitively. Readers
 * map columns by ordinal, so each SELECT must list columns in the order the column constants give.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VELTATIA.TRS.Viewer.DataAccess;
using VELTATIA.TRS.Viewer.Entity;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.DataAccess
{
	/// <summary>
	/// Stores the users, the groups, their membership and the users' preferences in SQLite.
	/// </summary>
	public class UserGroupDBAccess : BaseDBAccess, IUserGroupDBAccess
	{
		#region Class Members.

		/// <summary>
		/// The first three columns are shared by users and groups, so ReadGroup can also read a row
		/// selected with UserColumns.
		/// </summary>
		private const string GroupColumns = "u.id, u.name, u.is_activated";

		private const string UserColumns = GroupColumns + ", u.domain, u.password, u.user_type";

		private const string PreferenceColumns = "SELECT id, user_key, config_name, config_value FROM user_preference ";

		/// <summary>
		/// Domain CORP and name jdoe give CORP\jdoe, while an empty domain gives jdoe. A null
		/// domain fails the equality test and falls to the concatenation, which is then null.
		/// </summary>
		private const string FullName = "CASE WHEN u.domain = '' THEN u.name ELSE u.domain || '\\' || u.name END";

		private const string ActiveUsers = "SELECT u.id, " + FullName + " FROM user_group u WHERE u.type = @p0 AND u.is_activated = 1 AND u.is_deleted = 0";

		private const string HoldsAdminPrivilege = "EXISTS (SELECT 1 FROM admin_privilege a WHERE a.user_key = u.id AND a.product_key = @p1)";

		private const long UserCode = (long)ObjectType.USER;

		private const long GroupCode = (long)ObjectType.GROUP;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="UserGroupDBAccess"/> class.
		/// </summary>
		/// <param name="isTransaction">if set to <c>true</c> writes run in a transaction.</param>
		public UserGroupDBAccess(bool isTransaction)
			: base(isTransaction)
		{
		}

		#region Users and groups.

		/// <inheritdoc/>
		public List<TrsVwrUser> GetUsers(bool includeDeletedUsers)
		{
			// @p1 is 1 when deleted users are wanted, which switches off the is_deleted filter.
			return Query("SELECT " + UserColumns + " FROM user_group u WHERE u.type = @p0 AND (@p1 = 1 OR u.is_deleted = 0)",
				ReadUser, UserCode, includeDeletedUsers ? 1 : 0);
		}

		/// <inheritdoc/>
		public List<TrsVwrGroup> GetGroups()
		{
			return Query("SELECT " + GroupColumns + " FROM user_group u WHERE u.type = @p0 AND u.is_deleted = 0", ReadGroup, GroupCode);
		}

		/// <inheritdoc/>
		public IUserGroup GetUserGroup(long userKey)
		{
			// The extra type column lands at ordinal 6 and picks the reader, so a group comes back
			// as TrsVwrGroup and anything else as TrsVwrUser. A missing or deleted key gives null.
			return Query("SELECT " + UserColumns + ", u.type FROM user_group u WHERE u.id = @p0 AND u.is_deleted = 0",
				record => record.GetInt64(6) == GroupCode ? ReadGroup(record) : (IUserGroup)ReadUser(record),
				userKey).FirstOrDefault();
		}

		/// <inheritdoc/>
		public TrsVwrUser GetUserByName(string userName)
		{
			// Matches the whole full name, so a domain user must be looked up as domain\name.
			return Query("SELECT " + UserColumns + " FROM user_group u WHERE u.type = @p0 AND u.is_deleted = 0 AND lower(" + FullName + ") = lower(@p1)",
				ReadUser, UserCode, userName).FirstOrDefault();
		}

		/// <inheritdoc/>
		public TrsVwrGroup SearchGroupByName(string groupName)
		{
			return Query("SELECT " + GroupColumns + " FROM user_group u WHERE u.type = @p0 AND u.is_deleted = 0 AND lower(u.name) = lower(@p1)",
				ReadGroup, GroupCode, groupName).FirstOrDefault();
		}

		/// <inheritdoc/>
		public int AddTrsVwrUser(TrsVwrUser user)
		{
			// The SELECT with WHERE NOT EXISTS inserts nothing when an undeleted user already has
			// the same full name in any letter case. A soft-deleted user's name can be reused. @p6
			// carries the full name the entity gives.
			return (int)Insert("INSERT INTO user_group (type, name, domain, password, user_type, is_activated) SELECT @p0, @p1, @p2, @p3, @p4, @p5 " +
				"WHERE NOT EXISTS (SELECT 1 FROM user_group u WHERE u.type = @p0 AND u.is_deleted = 0 AND lower(" + FullName + ") = lower(@p6))",
				UserCode, user.Name, user.Domain, user.Password, (long)user.UserType, user.IsActivated ? 1 : 0, user.FullName);
		}

		/// <inheritdoc/>
		public int UpdateTrsVwrUser(TrsVwrUser user)
		{
			// The type guard at @p1 keeps a group key from being updated as a user.
			return ExecuteNonQuery("UPDATE user_group SET name = @p2, domain = @p3, password = @p4, user_type = @p5, is_activated = @p6 WHERE id = @p0 AND type = @p1",
				user.ID, UserCode, user.Name, user.Domain, user.Password, (long)user.UserType, user.IsActivated ? 1 : 0);
		}

		/// <inheritdoc/>
		public int AddTrsVwrGroup(TrsVwrGroup group)
		{
			// As for users, nothing is inserted when an undeleted group already has this name in
			// any letter case.
			return (int)Insert("INSERT INTO user_group (type, name, is_activated) SELECT @p0, @p1, @p2 " +
				"WHERE NOT EXISTS (SELECT 1 FROM user_group WHERE type = @p0 AND is_deleted = 0 AND lower(name) = lower(@p1))",
				GroupCode, group.Name, group.IsActivated ? 1 : 0);
		}

		/// <inheritdoc/>
		public int UpdateTrsVwrGroup(TrsVwrGroup group)
		{
			return ExecuteNonQuery("UPDATE user_group SET name = @p2, is_activated = @p3 WHERE id = @p0 AND type = @p1",
				group.ID, GroupCode, group.Name, group.IsActivated ? 1 : 0);
		}

		/// <inheritdoc/>
		public bool RemoveUserGroup(long userKey)
		{
			// Returns false when the key is missing or already removed. Membership and preference
			// rows are left in place.
			return ExecuteNonQuery("UPDATE user_group SET is_deleted = 1 WHERE id = @p0 AND is_deleted = 0", userKey) > 0;
		}

		/// <inheritdoc/>
		public bool RemoveUserGroup(long userKey, ObjectType userType)
		{
			return ExecuteNonQuery("UPDATE user_group SET is_deleted = 1 WHERE id = @p0 AND type = @p1 AND is_deleted = 0", userKey, (long)userType) > 0;
		}

		#endregion

		#region Membership.

		/// <inheritdoc/>
		public List<TrsVwrGroup> GetGroupofUser(long userKey)
		{
			// Returns only groups not removed, since the membership row itself survives a soft
			// delete.
			return Query("SELECT " + GroupColumns + " FROM user_group u JOIN group_member m ON m.group_key = u.id WHERE m.user_key = @p0 AND u.is_deleted = 0",
				ReadGroup, userKey);
		}

		/// <inheritdoc/>
		public List<TrsVwrUser> GetUserofGroup(long groupKey)
		{
			return Query("SELECT " + UserColumns + " FROM user_group u JOIN group_member m ON m.user_key = u.id WHERE m.group_key = @p0 AND u.is_deleted = 0",
				ReadUser, groupKey);
		}

		/// <inheritdoc/>
		public List<TrsVwrUser> GetUsersInAdminGroup()
		{
			// Joins each membership to its group row, g, to test is_admin = 1.
			return Query("SELECT " + UserColumns + " FROM user_group u JOIN group_member m ON m.user_key = u.id JOIN user_group g ON g.id = m.group_key " +
				"WHERE g.is_admin = 1 AND u.is_deleted = 0", ReadUser);
		}

		/// <inheritdoc/>
		public bool AddGroup2User(long userKey, long groupKey)
		{
			// Binds group key, user key, group code and user code as @p0 to @p3. A row is written
			// only when the group key names an undeleted group and the user key an undeleted user.
			// INSERT OR IGNORE skips a row that breaks a table constraint, so the call returns
			// false instead of throwing.
			return ExecuteNonQuery("INSERT OR IGNORE INTO group_member (group_key, user_key) SELECT @p0, @p1 " +
				"WHERE EXISTS (SELECT 1 FROM user_group WHERE id = @p0 AND type = @p2 AND is_deleted = 0) " +
				"AND EXISTS (SELECT 1 FROM user_group WHERE id = @p1 AND type = @p3 AND is_deleted = 0)",
				groupKey, userKey, GroupCode, UserCode) > 0;
		}

		/// <inheritdoc/>
		public bool AddUser2Group(long groupKey, long userKey)
		{
			// The same operation named from the group side; both end in one membership row.
			return AddGroup2User(userKey, groupKey);
		}

		/// <inheritdoc/>
		public bool RemoveGroupFromUser(long userKey, long groupKey)
		{
			return ExecuteNonQuery("DELETE FROM group_member WHERE group_key = @p0 AND user_key = @p1", groupKey, userKey) > 0;
		}

		/// <inheritdoc/>
		public bool RemoveUserFromGroup(long groupKey, long userKey)
		{
			return RemoveGroupFromUser(userKey, groupKey);
		}

		#endregion

		#region Active users and groups.

		/// <inheritdoc/>
		public SortedList<long, string> GetActiveUsers(bool isIncludedISM, bool isCombined)
		{
			// The list is keyed by user id, so it comes back in ascending id order with the full
			// name as value.
			return ToSortedList(Query(ActiveUsers, ReadKeyAndName, UserCode));
		}

		/// <inheritdoc/>
		public SortedList<long, string> GetActiveUsers(bool isIncludedISM, bool isCombined, int productKey)
		{
			// A user qualifies through an admin_privilege row of their own for the product. When
			// @p2 is 1, a row held by any of the user's groups also counts.
			return ToSortedList(Query(ActiveUsers + " AND (" + HoldsAdminPrivilege + " OR (@p2 = 1 AND EXISTS (SELECT 1 FROM group_member m " +
				"JOIN admin_privilege a ON a.user_key = m.group_key WHERE m.user_key = u.id AND a.product_key = @p1)))",
				ReadKeyAndName, UserCode, productKey, isCombined ? 1 : 0));
		}

		/// <inheritdoc/>
		public bool IsActiveGroup(long groupKey, bool isIncludedISM)
		{
			// The condition "1" leaves only type, activation and deletion to decide. The null
			// product binds to @p1, which that condition never reads.
			return IsActiveGroup(groupKey, "1", null);
		}

		/// <inheritdoc/>
		public bool IsActiveGroup(long groupKey, bool isIncludedISM, int productKey)
		{
			return IsActiveGroup(groupKey, HoldsAdminPrivilege, productKey);
		}

		private bool IsActiveGroup(long groupKey, string condition, int? productKey)
		{
			// Arguments bind in the order group key, product key, group code, so @p1 is the
			// product that HoldsAdminPrivilege reads.
			return Query("SELECT u.id FROM user_group u WHERE u.id = @p0 AND u.type = @p2 AND u.is_activated = 1 AND u.is_deleted = 0 AND " + condition,
				record => record.GetInt64(0), groupKey, productKey, GroupCode).Any();
		}

		#endregion

		#region User preferences.

		/// <inheritdoc/>
		public UserPreference GetUserPreference(long userKey, string configName)
		{
			return Query(PreferenceColumns + "WHERE user_key = @p0 AND config_name = @p1",
				ReadPreference, userKey, configName).FirstOrDefault();
		}

		/// <inheritdoc/>
		public List<UserPreference> GetUserPreferences(long userKey)
		{
			return Query(PreferenceColumns + "WHERE user_key = @p0", ReadPreference, userKey);
		}

		/// <inheritdoc/>
		public long SaveUserPreference(UserPreference userPref)
		{
			// Upserts on user and config name, so saving the same name again replaces the value in
			// place.
			ExecuteNonQuery("INSERT INTO user_preference (user_key, config_name, config_value) VALUES (@p0, @p1, @p2) " +
				"ON CONFLICT (user_key, config_name) DO UPDATE SET config_value = excluded.config_value",
				userPref.UserKey, userPref.ConfigName, userPref.ConfigValue);
			// The row is read back for its id, because an update keeps the existing id rather than
			// creating one.
			return GetUserPreference(userPref.UserKey, userPref.ConfigName).Id;
		}

		/// <inheritdoc/>
		public bool DeleteUserPreference(long userKey)
		{
			// Removes every preference of the user.
			return ExecuteNonQuery("DELETE FROM user_preference WHERE user_key = @p0", userKey) > 0;
		}

		/// <inheritdoc/>
		public bool DeleteUserPreferenceByKey(long userPrefKey)
		{
			return ExecuteNonQuery("DELETE FROM user_preference WHERE id = @p0", userPrefKey) > 0;
		}

		#endregion

		#region Readers.

		/// <summary>
		/// Reads ordinals 0 to 5 in UserColumns order. The password is taken with as string, so a
		/// database null becomes null instead of throwing.
		/// </summary>
		private static TrsVwrUser ReadUser(IDataRecord record)
		{
			return new TrsVwrUser()
			{
				ID = record.GetInt64(0),
				Name = record.GetString(1),
				IsActivated = record.GetInt64(2) != 0,
				Domain = record.GetString(3),
				Password = record[4] as string,
				UserType = (UserType)record.GetInt64(5)
			};
		}

		private static TrsVwrGroup ReadGroup(IDataRecord record)
		{
			return new TrsVwrGroup() { ID = record.GetInt64(0), Name = record.GetString(1), IsActivated = record.GetInt64(2) != 0 };
		}

		private static UserPreference ReadPreference(IDataRecord record)
		{
			return new UserPreference() { Id = record.GetInt64(0), UserKey = record.GetInt64(1), ConfigName = record.GetString(2), ConfigValue = record[3] as string };
		}

		private static KeyValuePair<long, string> ReadKeyAndName(IDataRecord record)
		{
			return new KeyValuePair<long, string>(record.GetInt64(0), record.GetString(1));
		}

		private static SortedList<long, string> ToSortedList(List<KeyValuePair<long, string>> users)
		{
			// ToDictionary throws on a repeated key. Both active-user queries select from
			// user_group alone, giving one row per user id.
			return new SortedList<long, string>(users.ToDictionary(user => user.Key, user => user.Value));
		}

		#endregion
	}
}
