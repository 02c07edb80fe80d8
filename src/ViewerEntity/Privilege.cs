namespace VELTATIA.TRS.Viewer.Entity
{
	/// <summary>
	/// The state of a privilege.
	/// </summary>
	public enum Privilege
	{
		/// <summary>Access is denied.</summary>
		NO_ACCESS = 0,

		/// <summary>Access is granted.</summary>
		FULL_ACCESS = 1,

		/// <summary>Access is inherited from the parent object.</summary>
		PARENT_INHERIT = 2
	}
}
