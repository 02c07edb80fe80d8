using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.Interface
{
	/// <summary>
	/// Manages the administration privileges of the users.
	/// </summary>
	public interface IUserPrivilegesBusiness
	{
		/// <summary>
		/// Gets the user isi admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns></returns>
		long GetUserISIAdminPrivileges(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Gets the user viewer admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns></returns>
		long GetUserViewerAdminPrivileges(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Gets the VLM privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns></returns>
		long GetVLMPrivileges(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Determines whether the user has VLM privilege.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="isCombined">is combined.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
		bool HasVLMPrivilege(long userKey, long productKey, bool isCombined, VLMPrivileges privilege);

		/// <summary>
		/// Saves the user viewer admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
		bool SaveUserViewerAdminPrivileges(long userKey, long productID, long privilege);

		/// <summary>
		/// Saves the user isi admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
		bool SaveUserISIAdminPrivileges(long userKey, long productID, long privilege);

		/// <summary>
		/// Saves the VLM privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
		bool SaveVLMPrivileges(long userKey, long productID, long privilege);

		/// <summary>
		/// Determines whether the user has administration privilege.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="isCombined">is combined.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
		bool HasISMAdminPrivilege(long userKey, long productKey, bool isCombined, ISIAdminPrivileges privilege);

		/// <summary>
		/// Determines whether the user has administration privilege.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="isCombined">is combined.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns>
		/// 	<c>true</c> if [has admin privilege] [the specified user key]; otherwise, <c>false</c>.
		/// </returns>
		bool HasAdminPrivilege(long userKey, long productKey, bool isCombined, ViewerAdminPrivileges privilege);
	}
}
