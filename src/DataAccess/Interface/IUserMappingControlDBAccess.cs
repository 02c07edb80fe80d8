using System.Collections.Generic;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface
{
	/// <summary>
	/// Stores the DMS accounts of the users.
	/// </summary>
	public interface IUserMappingControlDBAccess
	{
		/// <summary>
		/// Gets the mappings of a user.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns>The mappings.</returns>
		List<UserMapping> GetUserMapping(long userKey);

		/// <summary>
		/// Gets the mappings of a user.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <returns>The mappings.</returns>
		List<UserMapping> GetUserMapping(TrsVwrUser user);

		/// <summary>
		/// Gets the mappings of a user on one DMS driver.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="dmsDriver">The DMS driver.</param>
		/// <returns>The mappings.</returns>
		List<UserMapping> GetUserMapping(long userKey, string dmsDriver);

		/// <summary>
		/// Gets a mapping by its key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The mapping; null when there is none.</returns>
		UserMapping GetUserMappingbyKey(long key);

		/// <summary>
		/// Inserts a mapping.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <returns><c>true</c> if inserted.</returns>
		bool InsertUserMapping(UserMapping mapping);

		/// <summary>
		/// Updates a mapping by its key.
		/// </summary>
		/// <param name="mapping">The mapping.</param>
		/// <returns><c>true</c> if updated.</returns>
		bool UpdateUserMapping(UserMapping mapping);

		/// <summary>
		/// Deletes a mapping.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns><c>true</c> if deleted.</returns>
		bool DeleteUserMapping(long key);
	}
}
