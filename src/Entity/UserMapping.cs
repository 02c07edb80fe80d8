namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// The account that a user has on a DMS volume.
	/// </summary>
	public class UserMapping
	{
		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long Key { get; set; }

		/// <summary>
		/// Gets or sets the key of the user.
		/// </summary>
		public long UserKey { get; set; }

		/// <summary>
		/// Gets or sets the DMS driver.
		/// </summary>
		public string Dms { get; set; }

		/// <summary>
		/// Gets or sets the volume.
		/// </summary>
		public string Volume { get; set; }

		/// <summary>
		/// Gets or sets the user name on the DMS.
		/// </summary>
		public string MappedUserName { get; set; }

		/// <summary>
		/// Gets or sets the DES-encrypted password on the DMS.
		/// </summary>
		public string EncryptedPassword { get; set; }
	}
}
