using System;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// The ISI administration privileges.
	/// </summary>
	[Flags]
	public enum ISIAdminPrivileges : long
	{
		/// <summary>May administer.</summary>
		Administration = 0x1
	}
}
