/*
 * Reads and writes two SQLite tables. acl_entry holds a privilege flag per object, object type,
 * user or group key and product. admin_privilege holds one flag per user, product and privilege
 * type. Reads take the user alone or, when combined, also every group listing the user in
 * group_member. Writes upsert on the natural key, so saving again replaces the flag instead of
 * adding a row. The three admin privilege kinds share one table, told apart by the name of their
 * enum type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VELTATIA.TRS.Common.Security.Base;
using VELTATIA.TRS.Viewer.DataAccess;
using VELTATIA.TRS.Viewer.Entity;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.DataAccess
{
	/// <summary>
	/// Stores the access control entries and the administration privileges in SQLite.
	/// </summary>
	public class AclEntryDBAccess : BaseDBAccess, IAclEntryDBAccess
	{
		#region Class Members.

		/// <summary>
		/// This column order is the ordinal order ReadEntry reads, so both must change together.
		/// </summary>
		private const string EntryColumns = "SELECT id, object_key, object_type, user_key, product_key, privilege FROM acl_entry ";

		/// <summary>
		/// The user @p0 and, when @p2 is 1, the user's groups.
		/// </summary>
		private const string UserOrGroups = "(user_key = @p0 OR (@p2 = 1 AND user_key IN (SELECT group_key FROM group_member WHERE user_key = @p0)))";

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="AclEntryDBAccess"/> class.
		/// </summary>
		/// <param name="isTransaction">if set to <c>true</c> writes run in a transaction.</param>
		public AclEntryDBAccess(bool isTransaction)
			: base(isTransaction)
		{
		}

		#region Access control entries.

		/// <inheritdoc/>
		public List<ObjectAccess> GetUserGrantedAccess(long userKey, long productID, bool isCombined)
		{
			// Arguments bind to @p0, @p1, @p2 in order: user key, product, and the combined flag
			// as 1 or 0, the positions UserOrGroups expects.
			return Query(EntryColumns + "WHERE product_key = @p1 AND " + UserOrGroups, ReadEntry, userKey, productID, isCombined ? 1 : 0);
		}

		/// <inheritdoc/>
		public ObjectAccess GetUserGrantedAccess(long userKey, long objectKey, ObjectType objectType, long productID)
		{
			// Unlike the list overload, this takes only the user's own entry for one object.
			// FirstOrDefault gives null when there is none.
			return Query(EntryColumns + "WHERE user_key = @p0 AND object_key = @p1 AND object_type = @p2 AND product_key = @p3",
				ReadEntry, userKey, objectKey, (long)objectType, productID).FirstOrDefault();
		}

		/// <inheritdoc/>
		public bool SaveUserGrantAccess(long objectKey, ObjectType objectType, long userKey, long productKey, long privilege, bool isModuleLevel)
		{
			// The conflict target is the four keys, so a second save for the same object, user and
			// product overwrites the privilege.
			return ExecuteNonQuery("INSERT INTO acl_entry (object_key, object_type, user_key, product_key, privilege) VALUES (@p0, @p1, @p2, @p3, @p4) " +
				"ON CONFLICT (object_key, object_type, user_key, product_key) DO UPDATE SET privilege = excluded.privilege",
				objectKey, (long)objectType, userKey, productKey, privilege) > 0;
		}

		/// <inheritdoc/>
		public void SaveUserGrantAccessExecute(long objectKey, ObjectType objectType, long userKey, long productKey, long privilege)
		{
			SaveUserGrantAccess(objectKey, objectType, userKey, productKey, privilege, false);
		}

		/// <inheritdoc/>
		public bool RevokeUserGrantAccess(long aclEntryKey)
		{
			return ExecuteNonQuery("DELETE FROM acl_entry WHERE id = @p0", aclEntryKey) > 0;
		}

		/// <inheritdoc/>
		public bool RevokeUserGrantAccess(long objectKey, ObjectType objectType, long productKey)
		{
			// Removes the entries of every user and group for this object and product, not just
			// one owner's.
			return ExecuteNonQuery("DELETE FROM acl_entry WHERE object_key = @p0 AND object_type = @p1 AND product_key = @p2",
				objectKey, (long)objectType, productKey) > 0;
		}

		/// <inheritdoc/>
		public void RevokeUserGrantAccessExecute(long objectKey, ObjectType objectType, long userKey, long productKey)
		{
			ExecuteNonQuery("DELETE FROM acl_entry WHERE object_key = @p0 AND object_type = @p1 AND user_key = @p2 AND product_key = @p3",
				objectKey, (long)objectType, userKey, productKey);
		}

		private static ObjectAccess ReadEntry(IDataRecord record)
		{
			return new ObjectAccess()
			{
				Key = record.GetInt64(0),
				ObjectKey = record.GetInt64(1),
				TypeCode = record.GetInt64(2),
				UserKey = record.GetInt64(3),
				ProductKey = record.GetInt64(4),
				Privilege = record.GetInt64(5)
			};
		}

		#endregion

		#region Administration privileges.

		/// <inheritdoc/>
		public Privileges GetUserViewerAdminPrivileges(long userKey, long productID, bool isCombined)
		{
			return GetAdminPrivileges(typeof(ViewerAdminPrivileges), userKey, productID, isCombined);
		}

		/// <inheritdoc/>
		public Privileges GetUserISIAdminPrivileges(long userKey, long productID, bool isCombined)
		{
			return GetAdminPrivileges(typeof(ISIAdminPrivileges), userKey, productID, isCombined);
		}

		/// <inheritdoc/>
		public Privileges GetVLMPrivileges(long userKey, long productID, bool isCombined)
		{
			return GetAdminPrivileges(typeof(VLMPrivileges), userKey, productID, isCombined);
		}

		/// <inheritdoc/>
		public bool SaveUserViewerAdminPrivileges(long userKey, long productID, Privileges privileges)
		{
			return SaveAdminPrivileges(typeof(ViewerAdminPrivileges), userKey, productID, privileges);
		}

		/// <inheritdoc/>
		public bool SaveUserISIAdminPrivileges(long userKey, long productID, Privileges privileges)
		{
			return SaveAdminPrivileges(typeof(ISIAdminPrivileges), userKey, productID, privileges);
		}

		/// <inheritdoc/>
		public bool SaveVLMPrivileges(long userKey, long productID, Privileges privileges)
		{
			return SaveAdminPrivileges(typeof(VLMPrivileges), userKey, productID, privileges);
		}

		/// <summary>
		/// Unites the stored privileges of a type of the user and, when combined, of the user's groups.
		/// </summary>
		private Privileges GetAdminPrivileges(Type privilegeType, long userKey, long productID, bool isCombined)
		{
			// All matching flags are ORed together, starting at 0. A user flag of 4 and a group
			// flag of 1 give 5, and no rows give 0. The type name binds to @p3, after the three
			// values UserOrGroups uses.
			long flag = Query("SELECT privilege FROM admin_privilege WHERE product_key = @p1 AND privilege_type = @p3 AND " + UserOrGroups,
				record => record.GetInt64(0), userKey, productID, isCombined ? 1 : 0, privilegeType.Name).Aggregate(0L, (all, one) => all | one);
			return new Privileges(privilegeType, flag);
		}

		private bool SaveAdminPrivileges(Type privilegeType, long userKey, long productID, Privileges privileges)
		{
			// privilege_type holds the enum type's Name, which GetAdminPrivileges filters on.
			// Renaming one of those enum types would leave its stored rows unread.
			return ExecuteNonQuery("INSERT INTO admin_privilege (user_key, product_key, privilege_type, privilege) VALUES (@p0, @p1, @p2, @p3) " +
				"ON CONFLICT (user_key, product_key, privilege_type) DO UPDATE SET privilege = excluded.privilege",
				userKey, productID, privilegeType.Name, privileges.GetPrivilegeFlag(privilegeType)) > 0;
		}

		#endregion
	}
}
