using System;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// The administration privileges of the viewer.
	/// </summary>
	[Flags]
	public enum ViewerAdminPrivileges : long
	{
		/// <summary>May log in to the viewer.</summary>
		Login = 0x1
	}
}
