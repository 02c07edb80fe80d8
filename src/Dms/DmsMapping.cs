namespace VELTATIA.TRS.WCF.DMS.Domain
{
	/// <summary>
	/// The account with which a user reaches a DMS volume.
	/// </summary>
	public class DmsMapping
	{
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
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the password on the DMS.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether <see cref="Password"/> is encrypted.
		/// </summary>
		public bool IsPasswordEncrypted { get; set; }
	}
}
