using System.Collections.Generic;
using VELTATIA.TRS.Viewer.Entity;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.Interface
{
	/// <summary>
	/// Manages users, groups, their membership and the users' preferences.
	/// </summary>
	public interface IUserGroupBusiness
	{
		/// <summary>
		/// Gets all user.
		/// </summary>
		/// <param name="includeDeletedUsers">if set to <c>true</c> [include deleted users].</param>
		/// <returns>All user, is including the deleted user.</returns>
		List<TrsVwrUser> GetAllUser(bool includeDeletedUsers);

		/// <summary>
		/// Gets all group.
		/// </summary>
		/// <returns></returns>
		List<TrsVwrGroup> GetAllGroup();

		/// <summary>
		/// Gets the user group based on user's key.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		IUserGroup GetUserGroup(long userKey);

		/// <summary>
		/// Adds the user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns>Returns the key of the inserted user; returns -1 if no user inserted</returns>
		int AddUser(TrsVwrUser user);

		/// <summary>
		/// Updates the user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns></returns>
		int UpdateUser(TrsVwrUser user);

		/// <summary>
		/// Adds the group.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <returns>Returns the key of the inserted group; returns -1 if no group inserted</returns>
		int AddGroup(TrsVwrGroup group);

		/// <summary>
		/// Updates the group.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <returns></returns>
		int UpdateGroup(TrsVwrGroup group);

		/// <summary>
		/// Removes the user group by key and user type.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="userType">Type of the user.</param>
		/// <returns></returns>
		bool RemoveUserGroupByKeyAndUserType(long userKey, ObjectType userType);

		/// <summary>
		/// Removes the user group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		bool RemoveUserGroup(long userKey);

		/// <summary>
		/// Gets the group of the user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		List<TrsVwrGroup> GetGroupofUser(long userKey);

		/// <summary>
		/// Gets the user of the groups.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <returns></returns>
		List<TrsVwrUser> GetUserofGroup(long groupKey);

		/// <summary>
		/// Identifies whether is user in admin group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		bool IsUserInAdminGroup(long userKey);

		/// <summary>
		/// Adds the group to the user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="groupKeys">The groups wanted to associated with user.</param>
		/// <returns></returns>
		bool AddGroup2User(long userKey, List<long> groupKeys);

		/// <summary>
		/// Adds the user to the group.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="userKeys">The users wanted to added associated with group.</param>
		/// <returns></returns>
		bool AddUser2Group(long groupKey, List<long> userKeys);

		/// <summary>
		/// Removes the group from the user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="groupKeys">The groups want to removed from the user.</param>
		/// <returns></returns>
		bool RemoveGroupFromUser(long userKey, List<long> groupKeys);

		/// <summary>
		/// Removes the user from the group.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="userKeys">The user keys.</param>
		/// <returns></returns>
		bool RemoveUserFromGroup(long groupKey, List<long> userKeys);

		/// <summary>
		/// Gets the user name.
		/// </summary>
		/// <param name="userName">Name of the user.</param>
		/// <returns></returns>
		TrsVwrUser GetUserbyName(string userName);

		/// <summary>
		/// Gets the name of the group.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <returns></returns>
		TrsVwrGroup SearchGroupbyName(string groupName);

		/// <summary>
		/// search a user by user name and doamin
		/// </summary>
		/// <param name="username"></param>
		/// <param name="domain"></param>
		/// <returns></returns>
		TrsVwrUser SearchUser(string username, string domain);

		/// <summary>
		/// Gets the active users by product key.
		/// </summary>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <param name="productKey">The product key.</param>
		/// <returns>the userkey -> username</returns>
		SortedList<long, string> GetActiveUsersByProductKey(bool isIncludedISM, bool isCombined, int productKey);

		/// <summary>
		/// Gets the active user list. The user list is included the user whose groups has been deactivated below.
		/// </summary>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>the userkey -> username</returns>
		SortedList<long, string> GetActiveUsers(bool isIncludedISM, bool isCombined);

		/// <summary>
		/// Determines whether the user has deactivated.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns>
		/// 	<c>true</c> if [is de active user] [the specified user]; otherwise, <c>false</c>.
		/// </returns>
		bool IsDeActiveUser(long userKey);

		/// <summary>
		/// Determines whether the user is active or not.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns>
		/// 	<c>true</c> if [is de active user] [the specified user]; otherwise, <c>false</c>.
		/// </returns>
		bool IsActiveUser(long userKey);

		/// <summary>
		/// Determines whether the user is active or not.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <returns>
		/// 	<c>true</c> if [is de active user by product key] [the specified user key]; otherwise, <c>false</c>.
		/// </returns>
		bool IsActiveUserByProductKey(long userKey, int productKey);

		/// <summary>
		/// Determines whether the group is active or not.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <returns>
		/// 	<c>true</c> if [is active group] [the specified group key]; otherwise, <c>false</c>.
		/// </returns>
		bool IsActiveGroup(long groupKey);

		/// <summary>
		/// Determines whether the group is active or not.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="productKey">The product key.</param>
		/// <returns>
		/// 	<c>true</c> if [is active group by product key] [the specified group key]; otherwise, <c>false</c>.
		/// </returns>
		bool IsActiveGroupByProductKey(long groupKey, int productKey);

		/// <summary>
		/// Gets the user preference.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="configName">UserPreference object.</param>
		/// <returns></returns>
		UserPreference GetUserPreference(long userKey, string configName);

		/// <summary>
		/// Gets the user preferences.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		List<UserPreference> GetUserPreferences(long userKey);

		/// <summary>
		/// Gets the user preferencesbyconfig name.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="configName">Name of the config.</param>
		/// <returns></returns>
		UserPreference GetUserPreferencesByconfigName(long userKey, string configName);

		/// <summary>
		/// Saves the user preference.
		/// </summary>
		/// <param name="userPref">The preference.</param>
		/// <returns></returns>
		long SaveUserPreference(UserPreference userPref);

		/// <summary>
		/// Saves the user preferences.
		/// </summary>
		/// <param name="userPrefs">The preferences.</param>
		/// <returns></returns>
		List<UserPreference> SaveUserPreferences(List<UserPreference> userPrefs);

		/// <summary>
		/// Deletes the user preference.
		/// </summary>
		/// <param name="userPrefKey">The user pref key.</param>
		/// <returns></returns>
		bool DeleteUserPreference(long userPrefKey);
	}
}
