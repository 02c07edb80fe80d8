using System.Collections.Generic;
using VELTATIA.TRS.Viewer.DataAccess.Interface;
using VELTATIA.TRS.Viewer.Entity;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface
{
	/// <summary>
	/// Stores the users, the groups, their membership and the users' preferences.
	/// </summary>
	public interface IUserGroupDBAccess : IBaseDBAccess
	{
		#region Users and groups.

		/// <summary>
		/// Gets the users.
		/// </summary>
		/// <param name="includeDeletedUsers">if set to <c>true</c> the deleted users are included.</param>
		/// <returns>The users.</returns>
		List<TrsVwrUser> GetUsers(bool includeDeletedUsers);

		/// <summary>
		/// Gets the groups that are not deleted.
		/// </summary>
		/// <returns>The groups.</returns>
		List<TrsVwrGroup> GetGroups();

		/// <summary>
		/// Gets a user or group by its key.
		/// </summary>
		/// <param name="userKey">The key.</param>
		/// <returns>The user or group; null when there is none.</returns>
		IUserGroup GetUserGroup(long userKey);

		/// <summary>
		/// Gets a user by its full name, ignoring case.
		/// </summary>
		/// <param name="userName">The full name.</param>
		/// <returns>The user; null when there is none.</returns>
		TrsVwrUser GetUserByName(string userName);

		/// <summary>
		/// Gets a group by its name, ignoring case.
		/// </summary>
		/// <param name="groupName">The name.</param>
		/// <returns>The group; null when there is none.</returns>
		TrsVwrGroup SearchGroupByName(string groupName);

		/// <summary>
		/// Adds a user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns>The key of the user; -1 when a user of that full name exists.</returns>
		int AddTrsVwrUser(TrsVwrUser user);

		/// <summary>
		/// Updates a user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns>The number of users updated.</returns>
		int UpdateTrsVwrUser(TrsVwrUser user);

		/// <summary>
		/// Adds a group.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <returns>The key of the group; -1 when a group of that name exists.</returns>
		int AddTrsVwrGroup(TrsVwrGroup group);

		/// <summary>
		/// Updates a group.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <returns>The number of groups updated.</returns>
		int UpdateTrsVwrGroup(TrsVwrGroup group);

		/// <summary>
		/// Marks a user or group deleted.
		/// </summary>
		/// <param name="userKey">The key.</param>
		/// <returns><c>true</c> if one was marked.</returns>
		bool RemoveUserGroup(long userKey);

		/// <summary>
		/// Marks a user or group deleted when it is of the given type.
		/// </summary>
		/// <param name="userKey">The key.</param>
		/// <param name="userType"><see cref="ObjectType.USER"/> or <see cref="ObjectType.GROUP"/>.</param>
		/// <returns><c>true</c> if one was marked.</returns>
		bool RemoveUserGroup(long userKey, ObjectType userType);

		#endregion

		#region Membership.

		/// <summary>
		/// Gets the groups of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns>The groups.</returns>
		List<TrsVwrGroup> GetGroupofUser(long userKey);

		/// <summary>
		/// Gets the users of a group.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <returns>The users.</returns>
		List<TrsVwrUser> GetUserofGroup(long groupKey);

		/// <summary>
		/// Gets the users of the admin group.
		/// </summary>
		/// <returns>The users.</returns>
		List<TrsVwrUser> GetUsersInAdminGroup();

		/// <summary>
		/// Puts a user in a group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="groupKey">The group key.</param>
		/// <returns><c>true</c> if added; <c>false</c> when either is unknown or the user is in the group already.</returns>
		bool AddGroup2User(long userKey, long groupKey);

		/// <summary>
		/// Puts a user in a group.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="userKey">The user key.</param>
		/// <returns><c>true</c> if added; <c>false</c> when either is unknown or the user is in the group already.</returns>
		bool AddUser2Group(long groupKey, long userKey);

		/// <summary>
		/// Takes a user out of a group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="groupKey">The group key.</param>
		/// <returns><c>true</c> if the user was in the group.</returns>
		bool RemoveGroupFromUser(long userKey, long groupKey);

		/// <summary>
		/// Takes a user out of a group.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="userKey">The user key.</param>
		/// <returns><c>true</c> if the user was in the group.</returns>
		bool RemoveUserFromGroup(long groupKey, long userKey);

		#endregion

		#region Active users and groups.

		/// <summary>
		/// Gets the activated users that are not deleted.
		/// </summary>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>The user key -> the user's full name.</returns>
		SortedList<long, string> GetActiveUsers(bool isIncludedISM, bool isCombined);

		/// <summary>
		/// Gets the activated users that are not deleted and hold an admin privilege entry for a product.
		/// </summary>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <param name="isCombined">if set to <c>true</c> an entry of one of the user's groups counts.</param>
		/// <param name="productKey">The product key.</param>
		/// <returns>The user key -> the user's full name.</returns>
		SortedList<long, string> GetActiveUsers(bool isIncludedISM, bool isCombined, int productKey);

		/// <summary>
		/// Determines whether a group is activated and not deleted.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <returns><c>true</c> if the group is active.</returns>
		bool IsActiveGroup(long groupKey, bool isIncludedISM);

		/// <summary>
		/// Determines whether a group is activated, not deleted and holds an admin privilege entry for a product.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <param name="productKey">The product key.</param>
		/// <returns><c>true</c> if the group is active.</returns>
		bool IsActiveGroup(long groupKey, bool isIncludedISM, int productKey);

		#endregion

		#region User preferences.

		/// <summary>
		/// Gets a preference of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="configName">The name of the configuration.</param>
		/// <returns>The preference; null when there is none.</returns>
		UserPreference GetUserPreference(long userKey, string configName);

		/// <summary>
		/// Gets the preferences of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns>The preferences.</returns>
		List<UserPreference> GetUserPreferences(long userKey);

		/// <summary>
		/// Saves a preference: inserts it or updates the value of the user's configuration of that name.
		/// </summary>
		/// <param name="userPref">The preference.</param>
		/// <returns>The key of the preference.</returns>
		long SaveUserPreference(UserPreference userPref);

		/// <summary>
		/// Deletes all preferences of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns><c>true</c> if any was deleted.</returns>
		bool DeleteUserPreference(long userKey);

		/// <summary>
		/// Deletes a preference.
		/// </summary>
		/// <param name="userPrefKey">The key of the preference.</param>
		/// <returns><c>true</c> if it was deleted.</returns>
		bool DeleteUserPreferenceByKey(long userPrefKey);

		#endregion
	}
}
