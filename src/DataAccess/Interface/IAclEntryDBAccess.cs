using System.Collections.Generic;
using VELTATIA.TRS.Common.Security.Base;
using VELTATIA.TRS.Viewer.Entity;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface
{
	/// <summary>
	/// Stores the access control entries and the administration privileges.
	/// </summary>
	public interface IAclEntryDBAccess
	{
		#region Access control entries.

		/// <summary>
		/// Gets the entries of a user for a product.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product key.</param>
		/// <param name="isCombined">if set to <c>true</c> the entries of the user's groups are added.</param>
		/// <returns>The entries.</returns>
		List<ObjectAccess> GetUserGrantedAccess(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Gets the entry of a user on an object.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="objectType">The object type.</param>
		/// <param name="productID">The product key.</param>
		/// <returns>The entry; null when there is none.</returns>
		ObjectAccess GetUserGrantedAccess(long userKey, long objectKey, ObjectType objectType, long productID);

		/// <summary>
		/// Saves the entry of a user on an object: inserts it or updates its privilege.
		/// </summary>
		/// <param name="objectKey">The object key.</param>
		/// <param name="objectType">The object type.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="privilege">The privilege flag.</param>
		/// <param name="isModuleLevel">true for a module-level save.</param>
		/// <returns><c>true</c> if saved.</returns>
		bool SaveUserGrantAccess(long objectKey, ObjectType objectType, long userKey, long productKey, long privilege, bool isModuleLevel);

		/// <summary>
		/// Saves the entry of a user on an object: inserts it or updates its privilege.
		/// </summary>
		/// <param name="objectKey">The object key.</param>
		/// <param name="objectType">The object type.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="privilege">The privilege flag.</param>
		void SaveUserGrantAccessExecute(long objectKey, ObjectType objectType, long userKey, long productKey, long privilege);

		/// <summary>
		/// Deletes an entry.
		/// </summary>
		/// <param name="aclEntryKey">The key of the entry.</param>
		/// <returns><c>true</c> if an entry was deleted.</returns>
		bool RevokeUserGrantAccess(long aclEntryKey);

		/// <summary>
		/// Deletes the entries of every user on an object.
		/// </summary>
		/// <param name="objectKey">The object key.</param>
		/// <param name="objectType">The object type.</param>
		/// <param name="productKey">The product key.</param>
		/// <returns><c>true</c> if an entry was deleted.</returns>
		bool RevokeUserGrantAccess(long objectKey, ObjectType objectType, long productKey);

		/// <summary>
		/// Deletes the entry of a user on an object.
		/// </summary>
		/// <param name="objectKey">The object key.</param>
		/// <param name="objectType">The object type.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		void RevokeUserGrantAccessExecute(long objectKey, ObjectType objectType, long userKey, long productKey);

		#endregion

		#region Administration privileges.

		/// <summary>
		/// Gets the viewer administration privileges of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product key.</param>
		/// <param name="isCombined">if set to <c>true</c> those of the user's groups are united with the user's.</param>
		/// <returns>The privileges.</returns>
		Privileges GetUserViewerAdminPrivileges(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Gets the ISI administration privileges of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product key.</param>
		/// <param name="isCombined">if set to <c>true</c> those of the user's groups are united with the user's.</param>
		/// <returns>The privileges.</returns>
		Privileges GetUserISIAdminPrivileges(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Gets the VLM privileges of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product key.</param>
		/// <param name="isCombined">if set to <c>true</c> those of the user's groups are united with the user's.</param>
		/// <returns>The privileges.</returns>
		Privileges GetVLMPrivileges(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Saves the viewer administration privileges of a user or group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product key.</param>
		/// <param name="privileges">The privileges.</param>
		/// <returns><c>true</c> if saved.</returns>
		bool SaveUserViewerAdminPrivileges(long userKey, long productID, Privileges privileges);

		/// <summary>
		/// Saves the ISI administration privileges of a user or group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product key.</param>
		/// <param name="privileges">The privileges.</param>
		/// <returns><c>true</c> if saved.</returns>
		bool SaveUserISIAdminPrivileges(long userKey, long productID, Privileges privileges);

		/// <summary>
		/// Saves the VLM privileges of a user or group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product key.</param>
		/// <param name="privileges">The privileges.</param>
		/// <returns><c>true</c> if saved.</returns>
		bool SaveVLMPrivileges(long userKey, long productID, Privileges privileges);

		#endregion
	}
}
