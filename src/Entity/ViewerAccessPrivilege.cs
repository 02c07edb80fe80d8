using System;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// The node-level access bits of an object.
	/// </summary>
	[Flags]
	public enum ViewerAccessPrivilege : long
	{
		/// <summary>May see the node.</summary>
		NODE_INFO = 0x1,

		/// <summary>May open the node.</summary>
		NODE_ACCESS = 0x2
	}
}
