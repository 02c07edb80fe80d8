using VELTATIA.TRS.Viewer.Ectd.Entity;

namespace VELTATIA.TRS.Viewer.Dossier.Interface
{
	/// <summary>
	/// Reads dossiers and submissions for the viewer.
	/// </summary>
	public interface IDossierManagerBusiness
	{
		/// <summary>
		/// Gets a submission by its key.
		/// </summary>
		/// <param name="submissionKey">The submission key.</param>
		/// <returns>The submission.</returns>
		Submission GetSubmissionByKey(long submissionKey);

		/// <summary>
		/// Gets an eCTD application by its dossier key.
		/// </summary>
		/// <param name="dossierKey">The dossier key.</param>
		/// <returns>The dossier.</returns>
		Entity.DossierView.Dossier GetEctdApplicationByKey(long dossierKey);
	}
}
