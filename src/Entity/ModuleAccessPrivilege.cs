using System;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// The module-level access bits; they do not overlap the <see cref="ViewerAccessPrivilege"/> bits.
	/// </summary>
	[Flags]
	public enum ModuleAccessPrivilege : long
	{
		/// <summary>Access to module 1.</summary>
		MODULE_ACCESS_1 = 0x100,

		/// <summary>Access to module 2.</summary>
		MODULE_ACCESS_2 = 0x200,

		/// <summary>Access to module 3.</summary>
		MODULE_ACCESS_3 = 0x400,

		/// <summary>Access to module 4.</summary>
		MODULE_ACCESS_4 = 0x800,

		/// <summary>Access to module 5.</summary>
		MODULE_ACCESS_5 = 0x1000
	}
}
