using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using VELTATIA.TRS.Common.Security.Cryptography;
using VELTATIA.TRS.Viewer.DataAccess.Interface;
using VELTATIA.TRS.Viewer.Entity;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Entity;
using VELTATIA.TRS.Viewer.UserManagement.Entity.Exceptions;
using VELTATIA.TRS.Viewer.UserManagement.Interface;
using VELTATIA.TRS.Viewer.Utilities;
using Microsoft.Win32.SafeHandles;

namespace VELTATIA.TRS.Viewer.UserManagement.Logic
{
	public class UserAuthenticateBusiness : IUserAuthenticateBusiness
	{
		#region Class Members.

		/// <summary>
		/// Static logger shared by all instances; it records the outcome of the LDAP and LogonUser
		/// checks.
		/// </summary>
		static log4net.ILog _log = log4net.LogManager.GetLogger(typeof(UserAuthenticateBusiness));

		/// <summary>
		/// ACL entry access, handed to a new UserPrivilegesBusiness when the login privilege is
		/// checked at the end of VerifyUser.
		/// </summary>
		IAclEntryDBAccess _dbAccess;

		/// <summary>
		/// Not cached: every get resolves a fresh IUserGroupDBAccess (with the false argument as it
		/// stands) and a fresh IUserGroupBusiness built on it, so each VerifyUser call works with
		/// new instances.
		/// </summary>
		private IUserGroupBusiness UserGroupBusiness
		{
			get
			{
				IUserGroupDBAccess dbAccess = Plugin.DIContainerAccess.Instance.Resolve
								<IUserGroupDBAccess>(new List<object>() { false });

				return Plugin.DIContainerAccess.Instance.Resolve
								<IUserGroupBusiness>(new List<object>() { dbAccess });
			}

		}
		#endregion

		public UserAuthenticateBusiness(IAclEntryDBAccess dbAccess)
		{
			_dbAccess = dbAccess;
		}

		#region UserAuthenticateBusiness Members

		/// <summary>
		/// Verify the user.
		/// </summary>
		public TrsVwrUser VerifyUser(string userName, string password, string domain)
		{
			// Public overload that always treats the password as clear text.
			return VerifyUser(userName, password, domain, false);
		}

		/// <summary>
		/// Verifies the user with fullname and password.
		/// </summary>
		/// <param name="fullName">The full name of the user.</param>
		/// <param name="password">The user's password.</param>
		/// <param name="isEncrypt">Is the password encrypted (true) or not (false).</param>
		/// <returns>The verified user.</returns>
		public TrsVwrUser VerifyUserWithEncrypt(string fullName, string password, bool isEncrypt)
		{
			// The full name is parsed twice, once for each part; both helpers use the same
			// separator rules, so the two results always come from the same split.
			string userName = GetUserNameByFullName(fullName);
			string domain = GetDomainByFullName(fullName);
			
			return VerifyUser(userName, password, domain, isEncrypt);
		}

		/// <summary>
		/// Gets the domain by the user's full name.
		/// </summary>
		/// <param name="fullName">The full name.</param>
		/// <returns>The name of the domain related to the user.</returns>
		private string GetDomainByFullName(string fullName)
		{
			string domain = string.Empty;
			int splitPos = fullName.IndexOf("\\");
			int atPos = fullName.IndexOf("@");
			if (splitPos > 0)
			{
				domain = fullName.Substring(0, splitPos);
			}
			else if (atPos > 0)
			{
				domain = fullName.Substring(atPos + 1);
			}

			return domain;
		}

		/// <summary>
		/// Gets the user name by the user's full name.
		/// </summary>
		/// <param name="fullName">The full name.</param>
		/// <returns>The user name.</returns>
		private string GetUserNameByFullName(string fullName)
		{
			string result = string.Empty;
			int splitPos = fullName.IndexOf("\\");
			int atPos = fullName.IndexOf("@");
			if (splitPos > 0)
			{
				result = fullName.Substring(splitPos + 1);
			}
			else if (atPos > 0)
			{
				result = fullName.Substring(0, atPos);
			}
			else
			{
				result = fullName;
			}

			return result;
		}

		/// <summary>
		/// Verify the user.
		/// </summary>
		private TrsVwrUser VerifyUser(string username, string password, string domain, bool isEncrypt)
		{
			TrsVwrUser user = UserGroupBusiness.SearchUser(username, domain);
			// A found user whose stored domain differs is rejected too. Unknown users and wrong
			// passwords get the same message, so a caller cannot tell the two cases apart.
			if (user == null || !string.Equals(user.Domain, domain, StringComparison.InvariantCultureIgnoreCase))
			{
				throw new UserManagementException("User.InvalidUserInfor", "Invalid user name or password.");
			}
			else if (!user.IsActivated)
			{
				throw new UserManagementException("User.Deactivate", "User '" + user.FullName + "' is deactivated.");
			}
			
			// Viewer users: a clear password is first run through DesEncode with user.Name, then
			// compared with the stored value by ordinal string equality.
			if (user.UserType == UserType.Viewer)
			{
				string pwd = password;
				if (!isEncrypt)
				{
					pwd = new DesEncode(password, false, user.Name).EncryptValue;
				}

				if (pwd != user.Password)
				{
					throw new UserManagementException("User.InvalidPassword", "Invalid user name or password.");
				}

			}
			else if (user.UserType == UserType.Windows)
			{
				// Windows users: the OS check needs clear text, so an already encrypted password
				// is decrypted first with the same user.Name argument.
				if (isEncrypt)
				{
					password = new DesEncode(password, true, user.Name).DecryptValue;
				}

				//check the password of window user.
				bool isValidLocalUser = false;
				// The configuration setting decides which Windows check runs; both return false
				// instead of throwing on a rejected login.
				if (!Configuration.ViewerAppSettings.CanAuthenticateUsingWin32Api())
				{
					isValidLocalUser = IsUserAuthenticatedUsingLDAP(user.Name, password, user.Domain);
				}
				else
				{
					isValidLocalUser = IsUserAuthenticatedUsingAdvapi32(user.Name, password, user.Domain);
				}

				if (!isValidLocalUser)
				{
					throw new UserManagementException("User.InvalidPassword", "Invalid user name or password.");
				}

				//add the password again in case the Viewer Admin encrypts the password
				//that means the new windows user can access to Viewer without having admin to register.
				user.CheckPassword(new DesEncode(password, false, user.Name).EncryptValue);
			}
			else
			{
				// Any user type other than Viewer or Windows is rejected before the privilege
				// check.
				throw new UserManagementException("User.InvalidData",
					string.Format("Invalid data found. User type {0} is not support.", user.UserType));
			}
			
			// The privilege check runs only after the password has passed. The product ID 6L and
			// isCombined = true are passed as they stand, and the user must hold
			// ViewerAdminPrivileges.Login.
			UserPrivilegesBusiness business = new UserPrivilegesBusiness(_dbAccess);
			if (!business.HasAdminPrivilege(user.ID, 6L, true, ViewerAdminPrivileges.Login))
			{
				throw new UserManagementException("User.NoPermission", "The user '" + user.Name + "' is not allowed to login.");
			}

			return user;
		}

		private bool IsUserAuthenticatedUsingLDAP(string userName, string password, string domain)
		{
			if (string.IsNullOrEmpty(userName))
			{
				throw new System.ArgumentNullException("userName");
			}

			if (string.IsNullOrEmpty(password))
			{
				throw new System.ArgumentNullException("password");
			}

			if (string.IsNullOrEmpty(domain))
			{
				throw new System.ArgumentNullException("domain");
			}

			var ldapUserName = domain + "\\" + userName;
			var ldapPath = "LDAP://" + domain;

			SearchResult results = null;

			using (var entry = new DirectoryEntry(ldapPath, ldapUserName, password))
			{
				using (var searcher = new DirectorySearcher(entry))
				{
					// The user name is escaped so that characters in it cannot change the filter's
					// structure; "a*b" becomes "a\2ab".
					searcher.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(userName) + ")";
					try
					{
						results = searcher.FindOne();
					}
					catch (System.Exception ex)
					{
						_log.Error("Failed to check user authenticated using LDAP", ex);
					}
				}
			}

			return results != null;
		}

		/// <summary>
		/// Escapes the special characters of a value used in an LDAP search filter.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The escaped value.</returns>
		private static string EscapeLdapFilterValue(string value)
		{
			// Replaces backslash, asterisk, both parentheses and NUL with a backslash plus two hex
			// digits, the LDAP filter escape form, and copies every other character unchanged. An
			// empty value gives an empty string.
			StringBuilder builder = new StringBuilder();
			foreach (char c in value)
			{
				switch (c)
				{
					case '\\': builder.Append("\\5c"); break;
					case '*': builder.Append("\\2a"); break;
					case '(': builder.Append("\\28"); break;
					case ')': builder.Append("\\29"); break;
					case '\0': builder.Append("\\00"); break;
					default: builder.Append(c); break;
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Asks Windows to log the user on with the network logon type and the default provider.
		/// The result is true only when LogonUser returns true; a false return or any exception
		/// gives false, with a log entry either way. The finally block closes a nonzero token on
		/// every path, so the handle never outlives the call.
		/// </summary>
		private bool IsUserAuthenticatedUsingAdvapi32(string userName, string password, string domain)
		{
			bool result = true;
			_log.InfoFormat("Authenticating the user '{0}\\{1}' with windows authentication process.", domain, userName);
			// Get a new user token based on the login details provided
			IntPtr token = IntPtr.Zero;

			#region logon part that we need.
			// Get a new user token based on the login details provided
			try
			{
				// The token is written through the out parameter; on failure it stays IntPtr.Zero
				// and is not closed.
				if (AuthRefs.LogonUser(userName, domain, password, (int)AuthRefs.LogonType.LOGON32_LOGON_NETWORK,
				(int)AuthRefs.LogonProvider.LOGON32_PROVIDER_DEFAULT, out token))
				{
					result = true;
					_log.InfoFormat("User '{0}\\{1}' authenticated successfully with windows authentication process.", domain, userName);
				}
				else
				{
					result = false;
					_log.InfoFormat("User '{0}\\{1}' is failed to login using windows authentication with invalid username or password.", domain, userName);
				}
			}
			catch (Exception ex)
			{
				result = false;
				_log.ErrorFormat("User '{0}\\{1}' authentication failed due to the exception '{2}'.", domain, userName, ex.Message);
			}
			finally
			{
				if (token != IntPtr.Zero)
				{
					AuthRefs.CloseHandle(token);
				}
			}

			#endregion

			return result;
		}

		#endregion
	}

	/// <summary>
	/// P/Invoke declarations for wldap32, Advapi32 and Kernel32 calls, with the Win32 constant
	/// values declared as enums and a constant.
	/// </summary>
	class AuthRefs
	{

		public const uint LDAP_AUTH_SIMPLE = 0x80;

		/// <summary>
		/// Initialize an LDAP session
		/// </summary>
		/// <param name="hostName">hostName of active directory server</param>
		/// <param name="portNumber">port number - default port is 389</param>
		/// <returns>IntPtr - which points to the session handle</returns>
		[DllImport("wldap32.dll", EntryPoint = "ldap_init", CharSet = CharSet.Unicode)]
		public static extern IntPtr ldap_init(
			string hostName,
			uint portNumber
			);

		/// <summary>
		/// Connects to LDAP server with the given username and password
		/// </summary>
		/// <param name="ldap">the LDAP session handle</param>
		/// <param name="userName">valid active directory user name</param>
		/// <param name="password">valid active directory password</param>
		/// <param name="method">Type of authentication</param>
		/// <returns>0 if negotiation is successful, else windows error code.</returns>
		[DllImport("wldap32.dll", EntryPoint = "ldap_bind_s", CharSet = CharSet.Unicode)]
		public static extern uint ldap_bind_s(
			IntPtr ldap,
			string userName,
			string password,
			uint method
			);

		/// <summary>
		/// Close the LDAP session
		/// </summary>
		/// <param name="ldap">the LDAP session handle</param>
		/// <returns>0 if the operation succeeds, else a windows error code</returns>
		[DllImport("wldap32.dll", EntryPoint = "ldap_unbind", CharSet = CharSet.Unicode)]
		public static extern uint ldap_unbind(
			IntPtr ldap
			);

		/// <summary>
		/// The token returned through phToken is a handle that the caller must release with
		/// CloseHandle. SetLastError keeps the Win32 error available to Marshal.GetLastWin32Error
		/// after a false return.
		/// </summary>
		[DllImport("Advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool LogonUser(String lpszUsername, String lpszDomain, String lpszPassword,
			int dwLogonType, int dwLogonProvider, out IntPtr phToken);

		[DllImport("Kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern bool CloseHandle(IntPtr hObject);

		/// <summary>
		/// Values mirror the Win32 logon provider constants; they are cast to int when passed to
		/// LogonUser.
		/// </summary>
		public enum LogonProvider
		{
			LOGON32_PROVIDER_DEFAULT = 0,
			LOGON32_PROVIDER_WINNT35 = 1,
			LOGON32_PROVIDER_WINNT40 = 2,
			LOGON32_PROVIDER_WINNT50 = 3
		}

		/// <summary>
		/// Values mirror the Win32 logon type constants; they are cast to int when passed to
		/// LogonUser.
		/// </summary>
		public enum LogonType
		{
			LOGON32_LOGON_INTERACTIVE = 2,
			LOGON32_LOGON_NETWORK = 3,
			LOGON32_LOGON_BATCH = 4,
			LOGON32_LOGON_SERVICE = 5,
			LOGON32_LOGON_UNLOCK = 7,
			LOGON32_LOGON_NETWORK_CLEARTEXT = 8,
			LOGON32_LOGON_NEW_CREDENTIALS = 9
		}

	}
}
