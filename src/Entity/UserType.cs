namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// How a user is authenticated.
	/// </summary>
	public enum UserType
	{
		/// <summary>A user whose password the viewer keeps.</summary>
		Viewer = 0,

		/// <summary>A Windows user, checked against the domain.</summary>
		Windows = 1
	}
}
