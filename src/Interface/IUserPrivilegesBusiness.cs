/*
 * Declares admin privileges of three kinds: viewer, ISI and VLM. Each is read as a long flag per
 * user and product, optionally combined with the user's groups, and saved as a long flag. The Has
 * methods test a single enum flag.
 */
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.Interface
{
	/// <summary>
	/// Manages the administration privileges of the users.
	/// </summary>
	public interface IUserPrivilegesBusiness
	{
		long GetUserISIAdminPrivileges(long userKey, long productID, bool isCombined);
		long GetUserViewerAdminPrivileges(long userKey, long productID, bool isCombined);
		long GetVLMPrivileges(long userKey, long productID, bool isCombined);
		bool HasVLMPrivilege(long userKey, long productKey, bool isCombined, VLMPrivileges privilege);
		bool SaveUserViewerAdminPrivileges(long userKey, long productID, long privilege);
		bool SaveUserISIAdminPrivileges(long userKey, long productID, long privilege);
		bool SaveVLMPrivileges(long userKey, long productID, long privilege);
		bool HasISMAdminPrivilege(long userKey, long productKey, bool isCombined, ISIAdminPrivileges privilege);
		bool HasAdminPrivilege(long userKey, long productKey, bool isCombined, ViewerAdminPrivileges privilege);
	}
}
