namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// A user or a group.
	/// </summary>
	public interface IUserGroup
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		string Name { get; set; }
	}
}
