namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// A group of users.
	/// </summary>
	public class TrsVwrGroup : IUserGroup
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrsVwrGroup"/> class.
		/// </summary>
		public TrsVwrGroup()
		{
			IsActivated = true;
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long ID { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the group is activated.
		/// </summary>
		public bool IsActivated { get; set; }
	}
}
