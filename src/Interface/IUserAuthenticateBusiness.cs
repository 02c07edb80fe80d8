using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.Interface
{
	/// <summary>
	/// Verifies the users that log in.
	/// </summary>
	public interface IUserAuthenticateBusiness
	{
		/// <summary>
		/// Verify the user.
		/// </summary>
		TrsVwrUser VerifyUser(string userName, string password, string domain);

		/// <summary>
		/// Verifies the user with fullname and password.
		/// </summary>
		/// <param name="fullName">The full name of the user.</param>
		/// <param name="password">The user's password.</param>
		/// <param name="isEncrypt">Is the password encrypted (true) or not (false).</param>
		/// <returns>The verified user.</returns>
		TrsVwrUser VerifyUserWithEncrypt(string fullName, string password, bool isEncrypt);
	}
}
