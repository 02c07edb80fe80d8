namespace VELTATIA.TRS.Viewer.Entity.DossierView
{
	/// <summary>
	/// A dossier with the repository or connection it belongs to.
	/// </summary>
	public class Dossier
	{
		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long DossierKey { get; set; }

		/// <summary>
		/// Gets or sets the name of the dossier type.
		/// </summary>
		public string DossierType { get; set; }

		/// <summary>
		/// Gets or sets the repository; null under a connection.
		/// </summary>
		public ArchiveRepository Repository { get; set; }

		/// <summary>
		/// Gets or sets the connection; null under a repository.
		/// </summary>
		public Connection Connection { get; set; }
	}
}
