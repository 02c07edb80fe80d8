using System;
using VELTATIA.TRS.Common.Security.Base;
using VELTATIA.TRS.Viewer.UserManagement.Entity;

namespace VELTATIA.TRS.Viewer.Utilities
{
	/// <summary>
	/// Loads and combines privilege flags.
	/// </summary>
	public static class PrivilegeHelper
	{
		/// <summary>
		/// Loads the privileges of a flag enum type from a flag.
		/// </summary>
		/// <param name="privilegeType">The flag enum type.</param>
		/// <param name="flag">The flag.</param>
		/// <returns>The privileges.</returns>
		public static Privileges LoadPrivileges(Type privilegeType, long flag)
		{
			return new Privileges(privilegeType, flag);
		}

		/// <summary>
		/// Combines two sets of privileges: a bit granted by either is granted.
		/// </summary>
		/// <param name="privilegeType">The flag enum type.</param>
		/// <param name="privileges1">The first privileges.</param>
		/// <param name="privileges2">The second privileges.</param>
		/// <returns>The union.</returns>
		public static Privileges CombinePrivilege(Type privilegeType, Privileges privileges1, Privileges privileges2)
		{
			return new Privileges(privilegeType, privileges1.GetPrivilegeFlag(privilegeType) | privileges2.GetPrivilegeFlag(privilegeType));
		}

		/// <summary>
		/// Keeps only the <see cref="ViewerAccessPrivilege"/> bits of a stored flag.
		/// </summary>
		/// <param name="flag">The stored flag.</param>
		/// <returns>The viewer access bits.</returns>
		public static long PurifyViewerAccessPrivilege(long flag)
		{
			return new Privileges(typeof(ViewerAccessPrivilege), flag).GetPrivilegeFlag(typeof(ViewerAccessPrivilege));
		}
	}
}
