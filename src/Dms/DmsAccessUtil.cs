using System.Collections.Generic;
using VELTATIA.TRS.WCF.DMS.Domain;

namespace VELTATIA.TRS.Viewer.DmsUtility
{
	/// <summary>
	/// Builds DMS credentials and keeps them in a cache per user.
	/// </summary>
	public static class DmsAccessUtil
	{
		/// <summary>
		/// The credentials by user name.
		/// </summary>
		private static readonly Dictionary<string, DmsCredential> _credentialCache = new Dictionary<string, DmsCredential>();

		/// <summary>
		/// Gets the credential of a user from the cache.
		/// </summary>
		/// <param name="userName">Name of the user.</param>
		/// <returns>The credential; null when none is cached.</returns>
		public static DmsCredential GetDmsCredentialFromCache(string userName)
		{
			DmsCredential credential;
			return _credentialCache.TryGetValue(userName, out credential) ? credential : null;
		}

		/// <summary>
		/// Creates the credential of a user.
		/// </summary>
		/// <param name="dmsMappings">The DMS mappings.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="isCheckingCache">if set to <c>true</c> the credential is kept in the cache.</param>
		/// <returns>The credential.</returns>
		public static DmsCredential CreateDmsCredentialWithCheckingCache(List<DmsMapping> dmsMappings, string userName, bool isCheckingCache)
		{
			DmsCredential credential = new DmsCredential() { UserName = userName, DmsMappings = dmsMappings };
			if (isCheckingCache)
			{
				_credentialCache[userName] = credential;
			}

			return credential;
		}

		/// <summary>
		/// Creates a DMS mapping.
		/// </summary>
		/// <param name="dms">The DMS driver.</param>
		/// <param name="volume">The volume.</param>
		/// <param name="userName">The user name on the DMS.</param>
		/// <param name="password">The password on the DMS.</param>
		/// <param name="isPasswordEncrypted">if set to <c>true</c> the password is encrypted.</param>
		/// <returns>The mapping.</returns>
		public static DmsMapping CreateDmsMapping(string dms, string volume, string userName, string password, bool isPasswordEncrypted)
		{
			return new DmsMapping() { Dms = dms, Volume = volume, UserName = userName, Password = password, IsPasswordEncrypted = isPasswordEncrypted };
		}
	}
}
