namespace VELTATIA.TRS.Viewer.Entity
{
	/// <summary>
	/// An archive repository.
	/// </summary>
	public class ArchiveRepository
	{
		/// <summary>
		/// The node that stands for all repositories; no real repository has its key.
		/// </summary>
		public static readonly ArchiveRepository ALL = new ArchiveRepository() { Key = -1 };

		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long Key { get; set; }
	}
}
