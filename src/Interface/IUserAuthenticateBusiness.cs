using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.Interface
{
	/// <summary>
	/// Verifies the users that log in.
	/// </summary>
	public interface IUserAuthenticateBusiness
	{
		TrsVwrUser VerifyUser(string userName, string password, string domain);
		TrsVwrUser VerifyUserWithEncrypt(string fullName, string password, bool isEncrypt);
	}
}
