/*
 * Checks viewer login through UserAuthenticateBusiness and the admin, ISI and VLM privilege masks
 * of UserPrivilegesBusiness against the test database. A user can log in only when the Login
 * viewer admin privilege for product key 6 is reachable, either directly or through a group.
 * Refusals surface as UserManagementException codes that the facts compare as strings.
 */
namespace VELTATIA.TRS.Viewer.UserManagement.Tests
{
	using VELTATIA.TRS.Common.Security.Cryptography;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Entity.Exceptions;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;
	using Xunit;

	/// <summary>
	/// Login of a viewer user and admin privileges through <see cref="UserAuthenticateBusiness"/> and <see cref="UserPrivilegesBusiness"/>.
	/// </summary>
	public class LoginAndPrivilegeTests : DatabaseTest
	{
		private readonly UserPrivilegesBusiness _privileges = new UserPrivilegesBusiness(new AclEntryDBAccess(false));

		private readonly UserAuthenticateBusiness _authenticate = new UserAuthenticateBusiness(new AclEntryDBAccess(false));

		/// <summary>
		/// Passes only if the call throws UserManagementException itself; it returns that
		/// exception's Code so callers can compare it.
		/// </summary>
		private static string Refusal(System.Action login)
		{
			return Assert.Throws<UserManagementException>(login).Code;
		}

		[Fact]
		public void AViewerUserWhoseGroupHoldsLoginLogsIn()
		{
			long user = AddViewerUser("henry", "s3cret", "corp");
			// The Login privilege is given to a group, so the user can log in only through
			// membership.
			_privileges.SaveUserViewerAdminPrivileges(AddGroup("Staff", user), 6, (long)ViewerAdminPrivileges.Login);

			Assert.Equal(user, _authenticate.VerifyUser("henry", "s3cret", "corp").ID);
			// The same user is found with the name given as "domain\name" and a plain password
			// (false).
			Assert.Equal(user, _authenticate.VerifyUserWithEncrypt("corp\\henry", "s3cret", false).ID);
			// The "name@domain" form is accepted as well; with true, the password is a DesEncode
			// encryption keyed by the user name.
			Assert.Equal(user, _authenticate.VerifyUserWithEncrypt("henry@corp", new DesEncode("s3cret", false, "henry").EncryptValue, true).ID);
		}

		[Fact]
		public void LoginRefusalsGiveTheirCodes()
		{
			long user = AddViewerUser("ivy", "pw");
			// Before any Login privilege exists, even the right password is refused.
			Assert.Equal("User.NoPermission", Refusal(() => _authenticate.VerifyUserWithEncrypt("ivy", "pw", false)));

			_privileges.SaveUserViewerAdminPrivileges(user, 6, (long)ViewerAdminPrivileges.Login);
			Assert.Equal("ivy", _authenticate.VerifyUserWithEncrypt("ivy", "pw", false).Name);
			Assert.Equal("User.InvalidPassword", Refusal(() => _authenticate.VerifyUserWithEncrypt("ivy", "wrong", false)));
			// Both an unknown name and a known name in the wrong domain give the same code.
			Assert.Equal("User.InvalidUserInfor", Refusal(() => _authenticate.VerifyUserWithEncrypt("nobody", "pw", false)));
			Assert.Equal("User.InvalidUserInfor", Refusal(() => _authenticate.VerifyUser("ivy", "pw", "otherdomain")));

			TrsVwrUser ivy = _userGroups.GetUserbyName("ivy");
			ivy.IsActivated = false;
			_userGroups.UpdateUser(ivy);
			// Once the stored user is deactivated, the right password gives User.Deactivate
			// instead of a login.
			Assert.Equal("User.Deactivate", Refusal(() => _authenticate.VerifyUserWithEncrypt("ivy", "pw", false)));
		}

		[Fact]
		public void AdminPrivilegesAreSavedAndCombinedWithTheUsersGroups()
		{
			long user = AddViewerUser("jack", "pw");
			long group = AddGroup("Auditors", user);

			Assert.True(_privileges.SaveUserISIAdminPrivileges(group, 6, (long)ISIAdminPrivileges.Administration));
			Assert.True(_privileges.SaveVLMPrivileges(user, 6, (long)VLMPrivileges.Access));
			Assert.True(_privileges.SaveUserViewerAdminPrivileges(user, 6, (long)ViewerAdminPrivileges.Login));

			// With true, the group's ISI grant counts for the user; with false, only the user's
			// own grants count. Product key 7 has no grant at all.
			Assert.True(_privileges.HasISMAdminPrivilege(user, 6, true, ISIAdminPrivileges.Administration));
			Assert.False(_privileges.HasISMAdminPrivilege(user, 6, false, ISIAdminPrivileges.Administration));
			Assert.False(_privileges.HasISMAdminPrivilege(user, 7, true, ISIAdminPrivileges.Administration));
			Assert.True(_privileges.HasVLMPrivilege(user, 6, false, VLMPrivileges.Access));
			// VLM was saved on the user, and a group's combined mask does not include grants held
			// by its members.
			Assert.Equal(0, _privileges.GetVLMPrivileges(group, 6, true));
			Assert.True(_privileges.HasAdminPrivilege(user, 6, false, ViewerAdminPrivileges.Login));

			// Saving 0 leaves no viewer admin privileges, even with groups combined.
			Assert.True(_privileges.SaveUserViewerAdminPrivileges(user, 6, 0));
			Assert.Equal(0, _privileges.GetUserViewerAdminPrivileges(user, 6, true));
		}
	}
}
