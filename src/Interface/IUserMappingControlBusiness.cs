using System.Collections.Generic;
using VELTATIA.TRS.Viewer.UserManagement.Entity;
using VELTATIA.TRS.WCF.DMS.Domain;

namespace VELTATIA.TRS.Viewer.UserManagement.Interface
{
	/// <summary>
	/// Manages the DMS accounts of the users.
	/// </summary>
	public interface IUserMappingControlBusiness
	{
		/// <summary>
		/// Modifies the user mapping.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="dms">The DMS.</param>
		/// <param name="volume">The volume.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="password">The password.</param>
		/// <param name="loggedinUserName">Name of the loggedin user.</param>
		/// <returns></returns>
		/// <exception cref="System.Exception"></exception>
		bool ModifyUserMapping(long key, string dms, string volume, string userName, string password, string loggedinUserName);

		/// <summary>
		/// Updates the user mapping.
		/// </summary>
		/// <param name="currentUser">The current user.</param>
		/// <param name="dms">The DMS.</param>
		/// <param name="volume">The volume.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="password">The password.</param>
		/// <param name="loggedinUserName">Name of the loggedin user.</param>
		/// <returns></returns>
		bool UpdateUserMapping(TrsVwrUser currentUser, string dms, string volume, string userName, string password, string loggedinUserName);

		/// <summary>
		/// Inserts the mapping.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="dms">The DMS.</param>
		/// <param name="volume">The volume.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="password">The password.</param>
		/// <param name="loggedinUserName">Name of the loggedin user.</param>
		/// <returns></returns>
		bool InsertUserMapping(long userKey, string dms, string volume, string userName, string password, string loggedinUserName);

		/// <summary>
		/// Gets the user mappings.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		List<UserMapping> GetUserMappings(long userKey);

		/// <summary>
		/// Deletes the user mapping.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		bool DeleteUserMapping(long key);

		/// <summary>
		/// Gets the user mapping by key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		UserMapping GetUserMappingByKey(long key);

		/// <summary>
		/// Creates the DmsCredential.
		/// </summary>
		/// <param name="user">the account of login. Type is UserManagement.Entity.TrsVwrUser.</param>
		/// <returns></returns>
		DmsCredential CreateDmsCredential(TrsVwrUser user);


		List<UserMapping> GetUserMappingsWithDmsDriver(long userKey, string dmsDriver);
	}
}
