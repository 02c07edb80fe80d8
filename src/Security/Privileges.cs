using System;

namespace VELTATIA.TRS.Common.Security.Base
{
	/// <summary>
	/// A set of privilege bits of one flag enum type.
	/// </summary>
	public class Privileges
	{
		#region Class Members.

		private readonly Type _privilegeType;

		private long _flag;

		#endregion

		#region Constructors.

		/// <summary>
		/// Initializes a new instance of the <see cref="Privileges"/> class with no bit set.
		/// </summary>
		/// <param name="privilegeType">The flag enum type.</param>
		public Privileges(Type privilegeType)
			: this(privilegeType, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Privileges"/> class.
		/// </summary>
		/// <param name="privilegeType">The flag enum type.</param>
		/// <param name="flag">The flag; only the bits of the type are kept.</param>
		public Privileges(Type privilegeType, long flag)
		{
			_privilegeType = privilegeType;
			_flag = flag & GetMask(privilegeType);
		}

		#endregion

		#region Privileges.

		/// <summary>
		/// Sets or clears one privilege.
		/// </summary>
		/// <param name="privilege">The privilege.</param>
		/// <param name="isGranted">if set to <c>true</c> the privilege is granted.</param>
		public void SetPrivilege(Enum privilege, bool isGranted)
		{
			long bits = Convert.ToInt64(privilege) & GetMask(_privilegeType);
			_flag = isGranted ? _flag | bits : _flag & ~bits;
		}

		/// <summary>
		/// Gets whether one privilege is granted.
		/// </summary>
		/// <param name="privilege">The privilege.</param>
		/// <returns><c>true</c> if granted; otherwise <c>false</c>.</returns>
		public bool GetPrivilege(Enum privilege)
		{
			long bits = Convert.ToInt64(privilege);
			return bits != 0 && (_flag & bits) == bits;
		}

		/// <summary>
		/// Gets the bits of a flag enum type.
		/// </summary>
		/// <param name="privilegeType">The flag enum type.</param>
		/// <returns>The flag.</returns>
		public long GetPrivilegeFlag(Type privilegeType)
		{
			return _flag & GetMask(privilegeType);
		}

		/// <summary>
		/// Gets all bits of a flag enum type.
		/// </summary>
		/// <param name="privilegeType">The flag enum type.</param>
		/// <returns>The bits.</returns>
		private static long GetMask(Type privilegeType)
		{
			long mask = 0;
			foreach (object value in Enum.GetValues(privilegeType))
			{
				mask |= Convert.ToInt64(value);
			}

			return mask;
		}

		#endregion
	}
}
