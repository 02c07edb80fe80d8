/*
 * Declares the operations over users' DMS mappings. These take a plain password with the DMS,
 * volume and mapped name, change a mapping by key or by user, list and delete mappings, and build
 * a DmsCredential from a user's mappings.
 */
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
		bool ModifyUserMapping(long key, string dms, string volume, string userName, string password, string loggedinUserName);
		bool UpdateUserMapping(TrsVwrUser currentUser, string dms, string volume, string userName, string password, string loggedinUserName);
		bool InsertUserMapping(long userKey, string dms, string volume, string userName, string password, string loggedinUserName);
		List<UserMapping> GetUserMappings(long userKey);
		bool DeleteUserMapping(long key);
		UserMapping GetUserMappingByKey(long key);
		DmsCredential CreateDmsCredential(TrsVwrUser user);
		List<UserMapping> GetUserMappingsWithDmsDriver(long userKey, string dmsDriver);
	}
}
