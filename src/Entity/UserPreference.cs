namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// One configuration value of a user.
	/// </summary>
	public class UserPreference
	{
		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// Gets or sets the key of the user.
		/// </summary>
		public long UserKey { get; set; }

		/// <summary>
		/// Gets or sets the name of the configuration.
		/// </summary>
		public string ConfigName { get; set; }

		/// <summary>
		/// Gets or sets the value of the configuration.
		/// </summary>
		public string ConfigValue { get; set; }
	}
}
