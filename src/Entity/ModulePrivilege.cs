namespace VELTATIA.TRS.Viewer.UserManagement.Entity
{
	/// <summary>
	/// The module-level privilege of an object: its state and the five module rights.
	/// </summary>
	public class ModulePrivilege
	{
		/// <summary>
		/// Gets or sets the key of the stored module entry. With none, it is -1 at dossier type, dossier and
		/// submission level and 0 at repository and connection level.
		/// </summary>
		public long key { get; set; }

		/// <summary>
		/// Gets or sets the privilege state.
		/// </summary>
		public VELTATIA.TRS.Viewer.Entity.Privilege Privilege { get; set; }

		/// <summary>
		/// Gets or sets the right on module 1.
		/// </summary>
		public bool M1 { get; set; }

		/// <summary>
		/// Gets or sets the right on module 2.
		/// </summary>
		public bool M2 { get; set; }

		/// <summary>
		/// Gets or sets the right on module 3.
		/// </summary>
		public bool M3 { get; set; }

		/// <summary>
		/// Gets or sets the right on module 4.
		/// </summary>
		public bool M4 { get; set; }

		/// <summary>
		/// Gets or sets the right on module 5.
		/// </summary>
		public bool M5 { get; set; }
	}
}
