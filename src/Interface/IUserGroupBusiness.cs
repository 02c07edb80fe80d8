/*
 * Declares the user and group operations built over the user-group data access. They cover
 * listing, adding, updating and soft-removing users and groups, and membership changes that take
 * lists of keys. They also cover lookups by name, activity checks with or without a product key,
 * and per-user preferences.
 */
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
		List<TrsVwrUser> GetAllUser(bool includeDeletedUsers);
		List<TrsVwrGroup> GetAllGroup();
		IUserGroup GetUserGroup(long userKey);
		/// <summary>
		/// Returns an int key; the example program uses it as the new user's key.
		/// </summary>
		int AddUser(TrsVwrUser user);
		int UpdateUser(TrsVwrUser user);
		int AddGroup(TrsVwrGroup group);
		int UpdateGroup(TrsVwrGroup group);
		bool RemoveUserGroupByKeyAndUserType(long userKey, ObjectType userType);
		bool RemoveUserGroup(long userKey);
		List<TrsVwrGroup> GetGroupofUser(long userKey);
		List<TrsVwrUser> GetUserofGroup(long groupKey);
		bool IsUserInAdminGroup(long userKey);
		bool AddGroup2User(long userKey, List<long> groupKeys);
		/// <summary>
		/// Takes many user keys for one group, while the data access adds one membership per call.
		/// </summary>
		bool AddUser2Group(long groupKey, List<long> userKeys);
		bool RemoveGroupFromUser(long userKey, List<long> groupKeys);
		bool RemoveUserFromGroup(long groupKey, List<long> userKeys);
		TrsVwrUser GetUserbyName(string userName);
		TrsVwrGroup SearchGroupbyName(string groupName);
		TrsVwrUser SearchUser(string username, string domain);
		SortedList<long, string> GetActiveUsersByProductKey(bool isIncludedISM, bool isCombined, int productKey);
		SortedList<long, string> GetActiveUsers(bool isIncludedISM, bool isCombined);
		bool IsDeActiveUser(long userKey);
		bool IsActiveUser(long userKey);
		bool IsActiveUserByProductKey(long userKey, int productKey);
		bool IsActiveGroup(long groupKey);
		bool IsActiveGroupByProductKey(long groupKey, int productKey);
		UserPreference GetUserPreference(long userKey, string configName);
		List<UserPreference> GetUserPreferences(long userKey);
		UserPreference GetUserPreferencesByconfigName(long userKey, string configName);
		long SaveUserPreference(UserPreference userPref);
		List<UserPreference> SaveUserPreferences(List<UserPreference> userPrefs);
		bool DeleteUserPreference(long userPrefKey);
	}
}
