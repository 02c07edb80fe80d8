/*
 * Manages the credentials a user keeps for document management systems: each mapping ties a user
 * key to a DMS name, a volume, a mapped account name and an encrypted password. The mappings are
 * turned into a DmsCredential. Passwords are encrypted with DesEncode using the logged-in user's
 * name when written, and decrypted with the user's Name (Windows users) or FullName (other users)
 * when a credential is built. Saving and reading must therefore use the same name or decryption
 * will not match. Most methods return false or null when no db access object was supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;
using VELTATIA.TRS.Common.Security.Cryptography;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
using VELTATIA.TRS.Viewer.UserManagement.Entity;
using VELTATIA.TRS.Viewer.UserManagement.Interface;
using VELTATIA.TRS.WCF.DMS.Domain;
using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
using VELTATIA.TRS.Viewer.DmsUtility;


namespace VELTATIA.TRS.Viewer.UserManagement.Logic
{
	/// <summary>
	/// Defines a user mapping control manager business contract.
	/// </summary>
	public class UserMappingControlBusiness : IUserMappingControlBusiness
	{
		#region Class Member.

        /// <summary>
        /// May be null; most public methods check for that, but CreateDmsCredential does not.
        /// </summary>
        private IUserMappingControlDBAccess _dbAccess;

		static private ILog _log = LogManager.GetLogger(typeof(UserMappingControlBusiness));
        #endregion

        #region Constructors.

		/// <summary>
		/// Initializes a new instance of the <see cref="UserMappingControlBusiness"/> class.
		/// </summary>
		/// <param name="dbAccess">The db access.</param>
        public UserMappingControlBusiness(IUserMappingControlDBAccess dbAccess)
        {
            _dbAccess = dbAccess;
        }
        #endregion

		#region User Mapping Control.

		/// <summary>
		/// Upsert: loads all of the user's mappings and updates the one matching dms and volume,
		/// otherwise inserts a new one. On update Dms is left as it is, since it already matched.
		/// </summary>
		private bool UpdateUserMapping(long userKey, string dms, string volume, string userName, string password, string loggedinUserName)
		{
			if (_dbAccess == null)
				return false;

			//Test insert a new or update the old one
			List<UserMapping> mappings = _dbAccess.GetUserMapping(userKey);
			
			UserMapping match = GetMatchMapping(mappings, dms, volume);

			//Encrypt the password
			string pwd = new DesEncode(password, false, loggedinUserName).EncryptValue;

			//Update current
			if (match != null)
			{
				match.Volume = volume;
				match.MappedUserName = userName;
				match.EncryptedPassword = pwd;

				return _dbAccess.UpdateUserMapping(match);
			}
			else //Insert a new
			{
				match = new UserMapping();
				match.UserKey = userKey;
				match.Dms = dms;
				match.Volume = volume;
				match.MappedUserName = userName;
				match.EncryptedPassword = pwd;
				return _dbAccess.InsertUserMapping(match);
			}
		}

		/// <summary>
		/// Returns the first mapping whose Dms equals the driver, ignoring case, and whose volume
		/// also matches. The volume is compared ignoring case only when the stored Dms is exactly
		/// "File System" or "SharePoint2013" (a case-sensitive test); otherwise it is compared
		/// ordinally. A stored Dms of "file system" therefore matches the driver "File System" but
		/// compares the volume with case. Returns null when nothing matches, including for an empty
		/// list.
		/// </summary>
		private UserMapping GetMatchMapping(List<UserMapping> mappings, string driver, string volumeName)
		{
			foreach (UserMapping mapping in mappings)
			{
				if (mapping.Dms.Equals(driver, StringComparison.InvariantCultureIgnoreCase))
				{
					if (mapping.Dms == "File System" || mapping.Dms == "SharePoint2013")
					{
						if (mapping.Volume.Equals(volumeName, StringComparison.InvariantCultureIgnoreCase))
						{
							return mapping;
						}
					}
					else
					{
						if (mapping.Volume.Equals(volumeName))
						{
							return mapping;
						}
					}
				}
			}

			return null;
		}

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
		public bool ModifyUserMapping(long key, string dms, string volume, string userName, string password, string loggedinUserName)
		{
			// Edits by mapping key, and a missing key throws instead of returning false. All four
			// fields are overwritten, Dms included, with no check against the user's other
			// mappings for the same dms and volume.
			if (_dbAccess == null)
				return false;

			UserMapping match = _dbAccess.GetUserMappingbyKey(key);
			if (match == null)
			{
				throw new Exception("The updated user mapping does not exist.");
			}

			//Encrypt the password
			string pwd = new DesEncode(password, false, loggedinUserName).EncryptValue;

			match.Dms = dms;
			match.Volume = volume;
			match.MappedUserName = userName;
			match.EncryptedPassword = pwd;

			return _dbAccess.UpdateUserMapping(match);
		}
		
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
		public bool UpdateUserMapping(TrsVwrUser currentUser, string dms, string volume, string userName, string password, string loggedinUserName)
		{
			// Delegates to the private upsert using the user's ID as the key.
			return UpdateUserMapping(currentUser.ID, dms, volume, userName, password, loggedinUserName);
		}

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
		public bool InsertUserMapping(long userKey, string dms, string volume, string userName, string password, string loggedinUserName)
		{
			// Always inserts, with no check for an existing mapping with the same dms and volume,
			// unlike UpdateUserMapping.
			if (_dbAccess == null)
				return false;

            //Encrypt the password
            string pwd = new DesEncode(password, false, loggedinUserName).EncryptValue;

			//Insert a new
			UserMapping match = new UserMapping();
            match.UserKey = userKey;
			match.Dms = dms;
			match.Volume = volume;
			match.MappedUserName = userName;
			match.EncryptedPassword = pwd;

            return _dbAccess.InsertUserMapping(match);
		}

		/// <summary>
		/// Gets the user mappings.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <returns></returns>
		public List<UserMapping> GetUserMappings(long userKey)
		{
			if (_dbAccess == null)
				return null;

			return _dbAccess.GetUserMapping(userKey);
		}

		/// <summary>
		/// Deletes the user mapping.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public bool DeleteUserMapping(long key)
		{
			if (_dbAccess == null)
				return false;

			return _dbAccess.DeleteUserMapping(key);
		}

		/// <summary>
		/// Gets the user mapping by key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public UserMapping GetUserMappingByKey(long key)
		{
			if (_dbAccess == null)
				return null;

			return _dbAccess.GetUserMappingbyKey(key);
		}

		#endregion

		/// <summary>
		/// Creates the DmsCredential.
		/// </summary>
		/// <param name="user">the account of login. Type is UserManagement.Entity.TrsVwrUser.</param>
		/// <returns></returns>
		public DmsCredential CreateDmsCredential(TrsVwrUser user)
		{
			// Order of precedence: the cached credential for user.Name is fetched first. If the
			// user object carries DmsMappings, a credential is built from those. Otherwise, when
			// there is no cached credential or it has no mappings, one is rebuilt from the stored
			// mappings. If none of these apply, the cached credential is returned. The result can
			// be null.
			DmsCredential credential = DmsAccessUtil.GetDmsCredentialFromCache(user.Name);

			// Uses _dbAccess without the null check the other methods make.
			List<UserMapping> userMappings = _dbAccess.GetUserMapping(user);

			if (user.DmsMappings != null && user.DmsMappings.Count > 0)
			{
				credential = DmsAccessUtil.CreateDmsCredentialWithCheckingCache(user.DmsMappings, user.Name, true);
			}
			else if (credential == null || 
				(credential != null && credential.DmsMappings.Count <= 0))
			{
				if (userMappings != null && userMappings.Count > 0)
				{
					credential = CreateDmsCredential(userMappings, user);
				}
			}
			
			return credential;
		}

		/// <summary>
		/// Decrypts each stored password with the login name, which is Name for Windows users and
		/// FullName for the others. This must equal the loggedinUserName given when the mapping was
		/// saved, or the decrypted text will not match.
		/// </summary>
		private DmsCredential CreateDmsCredential(List<UserMapping> userMappings, TrsVwrUser user)
		{
            List<DmsMapping> dmsMappings = new List<DmsMapping>();
			foreach (var userMapping in userMappings)
			{

                // for checking whether the user is a windows account or not 
                string loginName = user.UserType == UserType.Windows ? user.Name : user.FullName;

                //Decrypt the password
                string pwd = new DesEncode(userMapping.EncryptedPassword, true, loginName).DecryptValue;

				// The false flag is passed to CreateDmsMapping as it stands.
				dmsMappings.Add(DmsAccessUtil.CreateDmsMapping(userMapping.Dms, userMapping.Volume, userMapping.MappedUserName, pwd, false));
			}

			return DmsAccessUtil.CreateDmsCredentialWithCheckingCache(dmsMappings, user.Name, true);
		}

		/// <summary>
		/// Like GetUserMappings, but filtered to one DMS driver by the db access; returns null
		/// without db access.
		/// </summary>
		public List<UserMapping> GetUserMappingsWithDmsDriver(long userKey, string dmsDriver)
		{
			if (_dbAccess == null)
				return null;

			return _dbAccess.GetUserMapping(userKey, dmsDriver);
		}
	}
}
