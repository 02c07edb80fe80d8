namespace VELTATIA.TRS.Viewer.Ectd.Entity
{
	/// <summary>
	/// A submission of an eCTD dossier.
	/// </summary>
	public class Submission
	{
		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		public long SubmissionKey { get; set; }

		/// <summary>
		/// Gets or sets the key of the dossier.
		/// </summary>
		public long DossierKey { get; set; }
	}
}
