using System;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity.Exceptions
{
	/// <summary>
	/// A refusal of the user management, with its code.
	/// </summary>
	public class UserManagementException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UserManagementException"/> class.
		/// </summary>
		/// <param name="code">The code.</param>
		/// <param name="message">The message.</param>
		public UserManagementException(string code, string message)
			: base(message)
		{
			Code = code;
		}

		/// <summary>
		/// Gets the code.
		/// </summary>
		public string Code { get; private set; }
	}
}
