using System.Collections.Generic;
using VELTATIA.TRS.WCF.DMS.Domain;

namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// A user of the viewer.
	/// </summary>
	public class TrsVwrUser : IUserGroup
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TrsVwrUser"/> class.
		/// </summary>
		public TrsVwrUser()
		{
			Domain = string.Empty;
			IsActivated = true;
		}

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long ID { get; set; }

		/// <summary>
		/// Gets or sets the bare name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the domain; empty for none.
		/// </summary>
		public string Domain { get; set; }

		/// <summary>
		/// Gets the full name: "domain\name", or the name when there is no domain.
		/// </summary>
		public string FullName
		{
			get { return string.IsNullOrEmpty(Domain) ? Name : Domain + "\\" + Name; }
		}

		/// <summary>
		/// Gets or sets the DES-encrypted password.
		/// </summary>
		public string Password { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the user is activated.
		/// </summary>
		public bool IsActivated { get; set; }

		/// <summary>
		/// Gets or sets the type of the user.
		/// </summary>
		public UserType UserType { get; set; }

		/// <summary>
		/// Gets or sets the DMS mappings given at login.
		/// </summary>
		public List<DmsMapping> DmsMappings { get; set; }

		/// <summary>
		/// Keeps the encrypted password on the user.
		/// </summary>
		/// <param name="encryptedPassword">The encrypted password.</param>
		public void CheckPassword(string encryptedPassword)
		{
			Password = encryptedPassword;
		}
	}
}
