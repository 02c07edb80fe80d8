using System;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// The VLM privileges.
	/// </summary>
	[Flags]
	public enum VLMPrivileges : long
	{
		/// <summary>May use VLM.</summary>
		Access = 0x1
	}
}
