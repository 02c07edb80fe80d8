namespace VELTATIA.TRS.Viewer.Entity
{
	/// <summary>
	/// A connection to an eCTD source.
	/// </summary>
	public class Connection
	{
		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long Key { get; set; }
	}
}
