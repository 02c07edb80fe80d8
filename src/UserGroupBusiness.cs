using System;
using System.Collections.Generic;
using System.Linq;
using VELTATIA.TRS.Viewer.AuditTrail.Entity;
using VELTATIA.TRS.Viewer.AuditTrail.Service.Contract;
using VELTATIA.TRS.Viewer.DataAccess.Interface;
using VELTATIA.TRS.Viewer.Entity;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Entity;
using VELTATIA.TRS.Viewer.UserManagement.Interface;
using VELTATIA.TRS.Viewer.Plugin;
using System.Collections;
using VELTATIA.TRS.Viewer.Configuration;

namespace VELTATIA.TRS.Viewer.UserManagement.Logic
{
	public class UserGroupBusiness : IUserGroupBusiness
	{
		#region Class Member.
		/// <summary>
		/// Shared by every call on this instance; it also holds the pending work that Rollback and
		/// HandleTransaction end, so membership edits on one instance should not interleave.
		/// </summary>
		private IUserGroupDBAccess _dbAccess;
		#endregion

		#region Constructor.

		/// <summary>
		/// Initializes a new instance of the <see cref="UserGroupBusiness"/> class.
		/// </summary>
		/// <param name="dbAccess">The db access.</param>
		public UserGroupBusiness(IUserGroupDBAccess dbAccess)
		{
			this._dbAccess = dbAccess;
		}
		#endregion

		#region User/Group Management.

		/// <summary>
		/// Gets all user.
		/// </summary>
		/// <param name="includeDeletedUsers">if set to <c>true</c> [include deleted users].</param>
		/// <returns>All user, is including the deleted user.</returns>
		public List<TrsVwrUser> GetAllUser(bool includeDeletedUsers)
		{
			// The flag is passed straight through; this decides whether deleted users are
			// returned.
			return _dbAccess.GetUsers(includeDeletedUsers);
		}

		/// <summary>
		/// Gets all group.
		/// </summary>
		/// <returns></returns>
		public List<TrsVwrGroup> GetAllGroup()
		{
			return _dbAccess.GetGroups();
		}

		/// <summary>
		/// Gets the user group based on user's key.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		public IUserGroup GetUserGroup(long userKey)
		{
			return _dbAccess.GetUserGroup(userKey);
		}

		/// <summary>
		/// Adds the user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns>Returns the key of the inserted user; returns -1 if no user inserted</returns>
		public int AddUser(TrsVwrUser user)
		{
			return _dbAccess.AddTrsVwrUser(user);
		}

		/// <summary>
		/// Updates the user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns></returns>
		public int UpdateUser(TrsVwrUser user)
		{
			return _dbAccess.UpdateTrsVwrUser(user);
		}

		/// <summary>
		/// Adds the group.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <returns>Returns the key of the inserted group; returns -1 if no group inserted</returns>
		public int AddGroup(TrsVwrGroup group)
		{
			return _dbAccess.AddTrsVwrGroup(group);
		}

		/// <summary>
		/// Updates the group.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <returns></returns>
		public int UpdateGroup(TrsVwrGroup group)
		{
			return _dbAccess.UpdateTrsVwrGroup(group);
		}

		/// <summary>
		/// Removes the user group by key and user type.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="userType">Type of the user.</param>
		/// <returns></returns>
		public bool RemoveUserGroupByKeyAndUserType(long userKey, ObjectType userType)
		{
			// User preferences are deleted only when the removal reports success; a false result
			// leaves them in place.
			bool result = _dbAccess.RemoveUserGroup(userKey, userType);

			if (result)
			{
				_dbAccess.DeleteUserPreference(userKey);
			}

			return result;
		}

		/// <summary>
		/// Removes the user group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		public bool RemoveUserGroup(long userKey)
		{
			// Unlike RemoveUserGroupByKeyAndUserType, this overload does not touch the user's
			// preferences.
			return _dbAccess.RemoveUserGroup(userKey);
		}
		
		/// <summary>
		/// Gets the group of the user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		public List<TrsVwrGroup> GetGroupofUser(long userKey)
		{
			return _dbAccess.GetGroupofUser(userKey);
		}

		/// <summary>
		/// Gets the user of the groups.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <returns></returns>
		public List<TrsVwrUser> GetUserofGroup(long groupKey)
		{
			return _dbAccess.GetUserofGroup(groupKey);
		}
		
		/// <summary>
		/// Identifies whether is user in admin group.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		public bool IsUserInAdminGroup(long userKey)
		{
			// Loads the whole admin list and scans it for the key; an empty list or an unknown key
			// gives false.
			List<TrsVwrUser> listAdmins = _dbAccess.GetUsersInAdminGroup();
			return listAdmins.Exists(user => user.ID == userKey);
		}

		/// <summary>
		/// Adds the group to the user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="groupKeys">The groups wanted to associated with user.</param>
		/// <returns></returns>
		public bool AddGroup2User(long userKey, List<long> groupKeys)
		{
			// All or nothing: each association is added in turn. The first false result rolls back
			// and returns false, and an exception rolls back and is rethrown. HandleTransaction
			// runs only after every add succeeds. An empty list still calls HandleTransaction and
			// returns true.
			try
			{
				foreach (long groupID in groupKeys)
				{
					if (!_dbAccess.AddGroup2User(userKey, groupID))
					{
						_dbAccess.Rollback();
						return false;
					}
				}
			}
			catch
			{
				_dbAccess.Rollback();
				throw;
			}

			_dbAccess.HandleTransaction();

			return true;
		}

		/// <summary>
		/// Adds the user to the group.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="userKeys">The users wanted to added associated with group.</param>
		/// <returns></returns>
		public bool AddUser2Group(long groupKey, List<long> userKeys)
		{
			// Same contract as AddGroup2User, with the rollback-and-rethrow wrapped around each
			// single add instead of the whole loop.
			foreach (long userID in userKeys)
			{
				try
				{
					if (!_dbAccess.AddUser2Group(groupKey, userID))
					{
						_dbAccess.Rollback();
						return false;
					}
				}
				catch
				{
					_dbAccess.Rollback();
					throw;
				}
			}

			_dbAccess.HandleTransaction();

			return true;
		}

		/// <summary>
		/// Removes the group from the user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="groupKeys">The groups want to removed from the user.</param>
		/// <returns></returns>
		public bool RemoveGroupFromUser(long userKey, List<long> groupKeys)
		{
			// Stops at the first removal that returns false and rolls back. HandleTransaction is
			// reached only when every removal succeeds; an empty list reaches it at once and
			// returns true.
			foreach (long groupID in groupKeys)
			{
				if (!_dbAccess.RemoveGroupFromUser(userKey, groupID))
				{
					_dbAccess.Rollback();
					return false;
				}
			}

			_dbAccess.HandleTransaction();

			return true;
		}

		/// <summary>
		/// Removes the user from the group.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="userKeys">The user keys.</param>
		/// <returns></returns>
		public bool RemoveUserFromGroup(long groupKey, List<long> userKeys)
		{
			// Same contract as RemoveGroupFromUser, applied to a group's users.
			foreach (long userID in userKeys)
			{
				if (!_dbAccess.RemoveUserFromGroup(groupKey, userID))
				{
					_dbAccess.Rollback();
					return false;
				}
			}
			_dbAccess.HandleTransaction();
			return true;
		}

		/// <summary>
		/// Gets the user name.
		/// </summary>
		/// <param name="userName">Name of the user.</param>
		/// <returns></returns>
		public TrsVwrUser GetUserbyName(string userName)
		{
			// The name is passed as given, without the lowercasing and domain prefix that
			// SearchUser applies.
			return _dbAccess.GetUserByName(userName); 
		}

		/// <summary>
		/// Gets the name of the group.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <returns></returns>
		public TrsVwrGroup SearchGroupbyName(string groupName)
		{
			return _dbAccess.SearchGroupByName(groupName);
		}

		/// <summary>
		/// search a user by user name and doamin
		/// </summary>
		/// <param name="username"></param>
		/// <param name="domain"></param>
		/// <returns></returns>
		public TrsVwrUser SearchUser(string username, string domain)
		{
			// Builds the lookup key: ("Name", "DOM") becomes "dom\name", and an empty domain gives
			// just "name". A null domain throws on .Length.
			string fullname = username;

			if (domain.Length > 0)
			{
				fullname = domain + "\\" + fullname;
			}

			return _dbAccess.GetUserByName(fullname.ToLower());  
		}

		/// <summary>
		/// Gets the active users by product key.
		/// </summary>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <param name="productKey">The product key.</param>
		/// <returns>the userkey -> username</returns>
		public SortedList<long, string> GetActiveUsersByProductKey(bool isIncludedISM, bool isCombined, int productKey)
		{
			// Returns a map from user key to user name, restricted to the product key; the two
			// flags are passed through unchanged.
			return _dbAccess.GetActiveUsers(isIncludedISM, isCombined, productKey);
		}

		/// <summary>
		/// Gets the active user list. The user list is included the user whose groups has been deactivated below.
		/// </summary>
		/// <param name="isIncludedISM">If set to <c>true</c> [is included ISM].</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>the userkey -> username</returns>
		public SortedList<long, string> GetActiveUsers(bool isIncludedISM, bool isCombined)
		{
			return _dbAccess.GetActiveUsers(isIncludedISM, isCombined);
		}

		/// <summary>
		/// Determines whether the user has deactivated.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns>
		/// 	<c>true</c> if [is de active user] [the specified user]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsDeActiveUser(long userKey)
		{
			// Loads all users, deleted ones included, and returns true only for a matching key
			// that is deactivated. An unknown key gives false, so false does not mean the user is
			// active.
			return (from x in GetAllUser(true) where x.ID == userKey && !x.IsActivated select x).Any();
		}

		/// <summary>
		/// Determines whether the user is active or not.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns>
		/// 	<c>true</c> if [is de active user] [the specified user]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsActiveUser(long userKey)
		{
			// Active means the key appears in GetActiveUsers(true, true); the result depends on
			// that query's rules, not on the user's IsActivated flag.
			if (GetActiveUsers(true, true).ContainsKey(userKey))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether the user is active or not.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <returns>
		/// 	<c>true</c> if [is de active user by product key] [the specified user key]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsActiveUserByProductKey(long userKey, int productKey)
		{
			// Same test as IsActiveUser, using the product-restricted active list.
			if (GetActiveUsersByProductKey(true, true, productKey).ContainsKey(userKey))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether the group is active or not.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <returns>
		/// 	<c>true</c> if [is active group] [the specified group key]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsActiveGroup(long groupKey)
		{
			// The true argument is passed to the db access as it stands.
			return _dbAccess.IsActiveGroup(groupKey, true);
		}

		/// <summary>
		/// Determines whether the group is active or not.
		/// </summary>
		/// <param name="groupKey">The group key.</param>
		/// <param name="productKey">The product key.</param>
		/// <returns>
		/// 	<c>true</c> if [is active group by product key] [the specified group key]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsActiveGroupByProductKey(long groupKey, int productKey)
		{
			// Product-restricted form of IsActiveGroup, with the same true argument.
			return _dbAccess.IsActiveGroup(groupKey, true, productKey);
		}

		#endregion

		#region User Preference
		/// <summary>
		/// Gets the user preference.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="configName">UserPreference object.</param>
		/// <returns></returns>
		public UserPreference GetUserPreference(long userKey, string configName)
		{
			// Same call as GetUserPreferencesByconfigName; the two methods return the same result.
			return _dbAccess.GetUserPreference(userKey, configName);
		}

		/// <summary>
		/// Gets the user preferences.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		public List<UserPreference> GetUserPreferences(long userKey)
		{
			return _dbAccess.GetUserPreferences(userKey);
		}

		/// <summary>
		/// Gets the user preferencesbyconfig name.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="configName">Name of the config.</param>
		/// <returns></returns>
		public UserPreference GetUserPreferencesByconfigName(long userKey, string configName)
		{
			return _dbAccess.GetUserPreference(userKey, configName);
		}

		/// <summary>
		/// Saves the user preference.
		/// </summary>
		/// <param name="userPref">The preference.</param>
		/// <returns></returns>
		public long SaveUserPreference(UserPreference userPref)
		{
			// Returns the key reported by the db access for the saved preference.
			return _dbAccess.SaveUserPreference(userPref);
		}

		/// <summary>
		/// Saves the user preferences.
		/// </summary>
		/// <param name="userPrefs">The preferences.</param>
		/// <returns></returns>
		public List<UserPreference> SaveUserPreferences(List<UserPreference> userPrefs)
		{
			// Each preference is saved first and its Id is overwritten with the returned key; one
			// audit entry follows per preference. The same list is returned with its items
			// modified in place. Saves already made stay in place if a later step throws.
			foreach (UserPreference userPref in userPrefs)
			{
				userPref.Id = _dbAccess.SaveUserPreference(userPref);

				//Add audit trail
				string description = "save-user-preference";

				// Example: config name "theme" with value "dark" is recorded as "theme,dark".
				string parameters = string.Format("{0},{1}",userPref.ConfigName,userPref.ConfigValue);

				// Looked up again for every preference; its Name becomes the audit entry's
				// UserName.
				IUserGroup userGroup = _dbAccess.GetUserGroup(userPref.UserKey);
				AuditTrailEntity audit = new AuditTrailEntity()
				{
					ActionType = ActionType.Updated,
					AuditDateTime = DateTime.Now,
					Description = description,
					ObjectType = ObjectType.SingleUserOptions,
					UserName = userGroup.Name,
					Parameters = parameters
				};
				
				// The audit service is resolved on every pass, and the int returned by Add is
				// discarded.
				DIContainerAccess.Instance.ResolveFunc<IAuditTrailService, int>(x => x.Add(audit));
			}
			return userPrefs;
		}

		/// <summary>
		/// Deletes the user preference.
		/// </summary>
		/// <param name="userPrefKey">The user pref key.</param>
		/// <returns></returns>
		public bool DeleteUserPreference(long userPrefKey)
		{
			// Deletes one preference by its own key, unlike the per-user delete used when a user
			// is removed.
			return _dbAccess.DeleteUserPreferenceByKey(userPrefKey);
		}
		#endregion
	}
}
