/*
 * Reads and writes per-user privilege sets for three privilege enums (ViewerAdminPrivileges,
 * ISIAdminPrivileges and VLMPrivileges) through IAclEntryDBAccess. Reads turn the stored privilege
 * set into a long flag value with GetPrivilegeFlag and the enum type. Writes turn a long flag back
 * into a privilege set with PrivilegeHelper.LoadPrivileges. The Has* checks wrap the flag in a
 * Privileges object and test a single enum member. VerifyUser constructs this class directly to
 * test the Login privilege.
 */
using VELTATIA.TRS.Common.Security.Base;
using VELTATIA.TRS.Viewer.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Entity;
using VELTATIA.TRS.Viewer.UserManagement.Interface;
using VELTATIA.TRS.Viewer.Utilities;


namespace VELTATIA.TRS.Viewer.UserManagement.Logic
{
    public class UserPrivilegesBusiness : IUserPrivilegesBusiness
    {
        #region Class Member.

        /// <summary>
        /// The only state; supplied by the constructor and used by every read and write.
        /// </summary>
        IAclEntryDBAccess _dbAccess;

        #endregion

        #region Constructor.

		/// <summary>
		/// Initializes a new instance of the <see cref="UserPrivilegesBusiness"/> class.
		/// </summary>
		/// <param name="dbAccess">The db access.</param>
        public UserPrivilegesBusiness(IAclEntryDBAccess dbAccess)
        {
            _dbAccess = dbAccess;
        }

        #endregion
        
        #region Administration management.
		
		/// <summary>
		/// Gets the user isi admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns></returns>
        public long GetUserISIAdminPrivileges(long userKey, long productID, bool isCombined)
        {
            // The isCombined flag is passed through to the db access; nothing here interprets it.
            return _dbAccess.GetUserISIAdminPrivileges(userKey, productID, isCombined).GetPrivilegeFlag(typeof(ISIAdminPrivileges));
        }

		/// <summary>
		/// Gets the user viewer admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns></returns>
        public long GetUserViewerAdminPrivileges(long userKey, long productID, bool isCombined)
        {
            // Same conversion as the ISI method, using the ViewerAdminPrivileges type.
            return _dbAccess.GetUserViewerAdminPrivileges(userKey, productID, isCombined).GetPrivilegeFlag(typeof(ViewerAdminPrivileges));
        }

		/// <summary>
		/// Gets the VLM privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns></returns>
        public long GetVLMPrivileges(long userKey, long productID, bool isCombined)
        {
            return _dbAccess.GetVLMPrivileges(userKey, productID, isCombined).GetPrivilegeFlag(typeof(VLMPrivileges));
        }

		/// <summary>
		/// Determines whether the user has VLM privilege.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="isCombined">is combined.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
        public bool HasVLMPrivilege(long userKey, long productKey, bool isCombined, VLMPrivileges privilege)
        {
            // privilege.GetType() yields VLMPrivileges, so the flag is read against that enum;
            // every call re-reads the flag from the database.
            Privileges privileges = new Privileges(privilege.GetType(), GetVLMPrivileges(userKey, productKey, isCombined));
            return privileges.GetPrivilege(privilege);
        }

		/// <summary>
		/// Saves the user viewer admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
        public bool SaveUserViewerAdminPrivileges(long userKey, long productID, long privilege)
        {
            // The long flag is expanded with the ViewerAdminPrivileges type before saving; the
            // result is whatever the db access reports.
            return _dbAccess.SaveUserViewerAdminPrivileges(userKey, productID,
                PrivilegeHelper.LoadPrivileges(typeof(ViewerAdminPrivileges), privilege));
        }

		/// <summary>
		/// Saves the user isi admin privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
        public bool SaveUserISIAdminPrivileges(long userKey, long productID, long privilege)
        {
            // Same as the Viewer admin save, using the ISIAdminPrivileges type.
            return _dbAccess.SaveUserISIAdminPrivileges(userKey, productID, 
                PrivilegeHelper.LoadPrivileges(typeof(ISIAdminPrivileges), privilege));
        }

		/// <summary>
		/// Saves the VLM privileges.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product ID.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
        public bool SaveVLMPrivileges(long userKey, long productID, long privilege)
        {
            // Same as the Viewer admin save, using the VLMPrivileges type.
            return _dbAccess.SaveVLMPrivileges(userKey, productID,
                PrivilegeHelper.LoadPrivileges(typeof(VLMPrivileges), privilege));
        }

		/// <summary>
		/// Determines whether the user has administration privilege.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productKey">The product key.</param>
		/// <param name="isCombined">is combined.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns></returns>
        public bool HasISMAdminPrivilege(long userKey, long productKey, bool isCombined, ISIAdminPrivileges privilege)
        {
            // Same pattern as HasVLMPrivilege, applied to the ISI admin flag.
            Privileges privileges = new Privileges(privilege.GetType(), GetUserISIAdminPrivileges(userKey, productKey, isCombined));
            return privileges.GetPrivilege(privilege);
        }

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
        public bool HasAdminPrivilege(long userKey, long productKey, bool isCombined, ViewerAdminPrivileges privilege)
        {
            // Used by VerifyUser with ViewerAdminPrivileges.Login; the flag is read fresh on every
            // call, so privilege changes apply at the next login.
            Privileges privileges = new Privileges(privilege.GetType(), GetUserViewerAdminPrivileges(userKey, productKey, isCombined));
            return privileges.GetPrivilege(privilege);
        }
        #endregion
    }
}
