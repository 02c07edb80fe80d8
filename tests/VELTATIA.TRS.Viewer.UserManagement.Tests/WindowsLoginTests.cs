/*
 * Runs a local LDAP server script for the whole class through an xUnit class fixture, then logs in
 * a Windows-type viewer user whose password is checked by that server. Each fact's constructor
 * adds the user in domain localhost with the Login privilege for product key 6, so the LDAP
 * outcome alone decides each fact. The fixture starts the server once before the first fact and
 * kills it after the last.
 */
namespace VELTATIA.TRS.Viewer.UserManagement.Tests
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Net.Sockets;
	using System.Threading;
	using VELTATIA.TRS.Common.Security.Cryptography;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Entity.Exceptions;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;
	using Xunit;

	/// <summary>
	/// Starts the LDAP stand-in of stubs/ldap on 127.0.0.1:389 for the tests, and stops it after them.
	/// </summary>
	public sealed class LdapStubFixture : IDisposable
	{
		private readonly Process _server;

		public LdapStubFixture()
		{
			// Climbs parent folders from the test assembly's location until one holds a "stubs"
			// folder.
			string folder = Path.GetDirectoryName(typeof(LdapStubFixture).Assembly.Location);
			while (!Directory.Exists(Path.Combine(folder, "stubs")))
			{
				folder = Path.GetDirectoryName(folder);
			}

			// The script path is quoted so that a folder with spaces stays one argument to
			// python3.
			_server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(folder, "stubs", "ldap", "ldap_server.py") + "\"") { UseShellExecute = false });
			// Polls the port up to 50 times at 100 ms, about 5 seconds in all, and returns at the
			// first accepted connection. If none is accepted, the constructor ends without error,
			// and the facts then meet a server that does not answer.
			for (int attempt = 0; attempt < 50; attempt++)
			{
				try
				{
					using (new TcpClient("127.0.0.1", 389))
					{
						return;
					}
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
		}

		public void Dispose()
		{
			// Kill only a server that is still running; one that has exited needs no stopping.
			if (!_server.HasExited)
			{
				_server.Kill();
			}
		}
	}

	/// <summary>
	/// A Windows user logs in through LDAP, against the stand-in's account localhost\winuser.
	/// </summary>
	public class WindowsLoginTests : DatabaseTest, IClassFixture<LdapStubFixture>
	{
		private const string Password = "W1ndows!";

		private readonly UserAuthenticateBusiness _authenticate = new UserAuthenticateBusiness(new AclEntryDBAccess(false));

		public WindowsLoginTests()
		{
			// No password is stored for this Windows-type user; only the LDAP server holds it.
			long user = _userGroups.AddUser(new TrsVwrUser() { Name = "winuser", Domain = "localhost", UserType = UserType.Windows });
			new UserPrivilegesBusiness(new AclEntryDBAccess(false)).SaveUserViewerAdminPrivileges(user, 6, (long)ViewerAdminPrivileges.Login);
		}

		[Fact]
		public void AWindowsUserLogsInWithTheRightPassword()
		{
			TrsVwrUser user = _authenticate.VerifyUser("winuser", Password, "localhost");
			// After an LDAP login, the returned user carries the DesEncode encryption of the
			// password, keyed by the user name.
			Assert.Equal(new DesEncode(Password, false, "winuser").EncryptValue, user.Password);
		}

		[Fact]
		public void AnEncryptedPasswordIsDecryptedBeforeTheLdapCheck()
		{
			string encrypted = new DesEncode(Password, false, "winuser").EncryptValue;
			// With true, the encrypted password is turned back into plain text before the LDAP
			// check; the user is given in the "domain\name" form.
			Assert.Equal("winuser", _authenticate.VerifyUserWithEncrypt("localhost\\winuser", encrypted, true).Name);
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			Assert.Equal("User.InvalidPassword", Assert.Throws<UserManagementException>(() => _authenticate.VerifyUser("winuser", "wrong", "localhost")).Code);
		}
	}
}
