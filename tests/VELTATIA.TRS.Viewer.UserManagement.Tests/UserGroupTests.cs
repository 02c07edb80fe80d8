/*
 * Checks UserGroupBusiness against the test database: adding, finding, updating and removing users
 * and groups, membership in both directions, and transactional adds and removals. It also covers
 * active checks, overall and per product key, and stored user preferences with their audit rows.
 * Most facts use _userGroups from DatabaseTest. The transactional facts build their own business
 * object over UserGroupDBAccess(true) and check the effect through _userGroups.
 */
namespace VELTATIA.TRS.Viewer.UserManagement.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using VELTATIA.TRS.Viewer.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;
	using Xunit;

	/// <summary>
	/// Users, groups, membership, activity and preferences through <see cref="UserGroupBusiness"/>.
	/// </summary>
	public class UserGroupTests : DatabaseTest
	{
		[Fact]
		public void UsersAndGroupsAreAddedFoundUpdatedAndRemoved()
		{
			long user = AddViewerUser("alice", "secret", "corp");
			long group = _userGroups.AddGroup(new TrsVwrGroup() { Name = "Readers" });

			// GetUserGroup takes either kind of key: a user key yields the user, a group key
			// yields a TrsVwrGroup.
			Assert.Equal("alice", _userGroups.GetUserGroup(user).Name);
			Assert.IsType<TrsVwrGroup>(_userGroups.GetUserGroup(group));
			// Name and domain are matched regardless of case.
			Assert.Equal(user, _userGroups.SearchUser("Alice", "CORP").ID);
			// GetUserbyName accepts the "domain\name" form.
			Assert.Equal(user, _userGroups.GetUserbyName("corp\\alice").ID);
			Assert.Equal(group, _userGroups.SearchGroupbyName("readers").ID);
			Assert.Contains(_userGroups.GetAllGroup(), g => g.ID == group);
			// A second user whose name differs only in case, in the same domain, is refused with
			// -1.
			Assert.Equal(-1, _userGroups.AddUser(new TrsVwrUser() { Name = "ALICE", Domain = "corp" }));

			TrsVwrUser stored = _userGroups.GetUserbyName("corp\\alice");
			stored.IsActivated = false;
			// The update reports 1, and the change shows in the search below.
			Assert.Equal(1, _userGroups.UpdateUser(stored));
			Assert.False(_userGroups.SearchUser("alice", "corp").IsActivated);

			// After removal, the user is left out of GetAllUser(false) but still listed by
			// GetAllUser(true), and SearchUser no longer finds it.
			Assert.True(_userGroups.RemoveUserGroup(user));
			Assert.DoesNotContain(_userGroups.GetAllUser(false), u => u.ID == user);
			Assert.Contains(_userGroups.GetAllUser(true), u => u.ID == user);
			Assert.Null(_userGroups.SearchUser("alice", "corp"));
		}

		[Fact]
		public void RemovingByKeyAndTypeDeletesThePreferencesOnlyForThatType()
		{
			long user = AddViewerUser("bob", "pw");
			_userGroups.SaveUserPreference(new UserPreference() { UserKey = user, ConfigName = "theme", ConfigValue = "dark" });

			// The key is a user's, so removal with type GROUP reports false and leaves the
			// preference alone.
			Assert.False(_userGroups.RemoveUserGroupByKeyAndUserType(user, ObjectType.GROUP));
			Assert.Single(_userGroups.GetUserPreferences(user));

			// With the matching USER type, the preferences of that user go as well.
			Assert.True(_userGroups.RemoveUserGroupByKeyAndUserType(user, ObjectType.USER));
			Assert.Empty(_userGroups.GetUserPreferences(user));
		}

		[Fact]
		public void MembershipShowsBothWaysAndIsRemovedBothWays()
		{
			long user = AddViewerUser("carol", "pw");
			long group = AddGroup("Writers", user);
			// The Administrators group is already in the database when the fact starts; it is
			// found by name, not created here.
			long admins = _userGroups.SearchGroupbyName("Administrators").ID;

			Assert.Equal(group, _userGroups.GetGroupofUser(user).Single().ID);
			Assert.Equal(user, _userGroups.GetUserofGroup(group).Single().ID);
			Assert.False(_userGroups.IsUserInAdminGroup(user));

			// Being added to Administrators is what makes IsUserInAdminGroup true.
			Assert.True(_userGroups.AddGroup2User(user, new List<long>() { admins }));
			Assert.True(_userGroups.IsUserInAdminGroup(user));

			// One removal goes from the group's side and one from the user's side; both must run
			// before the user has no groups.
			Assert.True(_userGroups.RemoveUserFromGroup(group, new List<long>() { user }));
			Assert.True(_userGroups.RemoveGroupFromUser(user, new List<long>() { admins }));
			Assert.Empty(_userGroups.GetGroupofUser(user));
			// Removing a membership that no longer exists reports false.
			Assert.False(_userGroups.RemoveGroupFromUser(user, new List<long>() { admins }));
		}

		[Fact]
		public void AFailingAddGroup2UserOrAddUser2GroupRollsBackTheAddsBeforeIt()
		{
			long user = AddViewerUser("dave", "pw");
			long group = AddGroup("Editors");
			// Built with true. The assertions below show that a failing call undoes the adds made
			// before it in the same call.
			var business = new UserGroupBusiness(new UserGroupDBAccess(true));

			// Key 9999 was never created, so the second add fails. The whole call reports false,
			// and the add of the real group is undone.
			Assert.False(business.AddGroup2User(user, new List<long>() { group, 9999 }));
			Assert.Empty(_userGroups.GetGroupofUser(user));
			Assert.False(business.AddUser2Group(group, new List<long>() { user, 9999 }));
			Assert.Empty(_userGroups.GetGroupofUser(user));

			// Without the unknown key, the same add succeeds and stays.
			Assert.True(business.AddGroup2User(user, new List<long>() { group }));
			Assert.Single(_userGroups.GetGroupofUser(user));
		}

		[Fact]
		public void ATransactionalRemoveUserFromGroupRollsBackOnFailureAndCommitsOnSuccess()
		{
			long first = AddViewerUser("erin", "pw");
			long second = AddViewerUser("finn", "pw");
			long group = AddGroup("Auditors", first, second);
			var business = new UserGroupBusiness(new UserGroupDBAccess(true));

			// Removing an unknown member fails the call, and the removal of the first user is
			// rolled back, so both members remain.
			Assert.False(business.RemoveUserFromGroup(group, new List<long>() { first, 9999 }));
			Assert.Equal(2, _userGroups.GetUserofGroup(group).Count);

			// With only a real member, the removal commits and leaves the second user alone.
			Assert.True(business.RemoveUserFromGroup(group, new List<long>() { first }));
			Assert.Equal(second, _userGroups.GetUserofGroup(group).Single().ID);
		}

		[Fact]
		public void ActiveUsersAndGroups()
		{
			long active = AddViewerUser("erin", "pw");
			long inactive = AddViewerUser("frank", "pw");
			TrsVwrUser frank = _userGroups.GetUserbyName("frank");
			frank.IsActivated = false;
			_userGroups.UpdateUser(frank);
			long group = AddGroup("Viewers", active);

			Assert.True(_userGroups.IsActiveUser(active));
			Assert.False(_userGroups.IsActiveUser(inactive));
			Assert.True(_userGroups.IsDeActiveUser(inactive));
			Assert.False(_userGroups.IsDeActiveUser(active));
			Assert.True(_userGroups.IsActiveGroup(group));

			// For a product, only users and groups that hold an admin privilege entry for it.
			Assert.False(_userGroups.IsActiveUserByProductKey(active, 6));
			Assert.False(_userGroups.IsActiveGroupByProductKey(group, 6));
			// One Login privilege on the group for product key 6 makes both the group and its
			// member active for that key only.
			new UserPrivilegesBusiness(new AclEntryDBAccess(false)).SaveUserViewerAdminPrivileges(group, 6, (long)ViewerAdminPrivileges.Login);
			Assert.True(_userGroups.IsActiveUserByProductKey(active, 6));
			Assert.True(_userGroups.IsActiveGroupByProductKey(group, 6));
			Assert.False(_userGroups.IsActiveUserByProductKey(active, 7));
			// The result maps user key to user name.
			Assert.Equal("erin", _userGroups.GetActiveUsersByProductKey(true, true, 6)[active]);
			// With the second flag false, the result is empty for this data.
			Assert.Empty(_userGroups.GetActiveUsersByProductKey(true, false, 6));
		}

		[Fact]
		public void PreferencesAreSavedReadDeletedAndAudited()
		{
			long user = AddViewerUser("gina", "pw");
			// The key of the first save is kept for the delete at the end.
			long key = _userGroups.SaveUserPreference(new UserPreference() { UserKey = user, ConfigName = "zoom", ConfigValue = "100" });
			// Saving the same config name again returns the same key and replaces the value, so
			// "150" is read back.
			Assert.Equal(key, _userGroups.SaveUserPreference(new UserPreference() { UserKey = user, ConfigName = "zoom", ConfigValue = "150" }));
			Assert.Equal("150", _userGroups.GetUserPreference(user, "zoom").ConfigValue);

			List<UserPreference> saved = _userGroups.SaveUserPreferences(new List<UserPreference>()
			{
				new UserPreference() { UserKey = user, ConfigName = "theme", ConfigValue = "dark" },
				new UserPreference() { UserKey = user, ConfigName = "lang", ConfigValue = "en" }
			});
			// Each preference in the batch comes back with an Id above 0.
			Assert.All(saved, pref => Assert.True(pref.Id > 0));
			// Three preferences: zoom from before plus the two new ones.
			Assert.Equal(3, _userGroups.GetUserPreferences(user).Count);
			Assert.Equal("en", _userGroups.GetUserPreferencesByconfigName(user, "lang").ConfigValue);
			// One audit_trail row is expected for each preference in the batch, with parameters
			// written as "name,value".
			Assert.Equal(2L, Sql("SELECT count(*) FROM audit_trail WHERE user_name = 'gina' AND parameters IN ('theme,dark', 'lang,en')"));

			// Deleting by the key from the first save removes zoom.
			Assert.True(_userGroups.DeleteUserPreference(key));
			Assert.Null(_userGroups.GetUserPreference(user, "zoom"));
		}
	}
}
