namespace VELTATIA.TRS.Viewer.Dossier.DataAccess.Interface
{
	/// <summary>
	/// Reads the dossiers.
	/// </summary>
	public interface IDossierDBAccess
	{
		/// <summary>
		/// Gets the type name of a dossier and the repository or connection it belongs to.
		/// </summary>
		/// <param name="dossierKey">The dossier key.</param>
		/// <param name="repositoryKey">Set to the repository key.</param>
		/// <param name="connectionKey">Set to the connection key.</param>
		/// <returns>The type name; empty for an unknown dossier.</returns>
		string GetDossierType(long dossierKey, ref long repositoryKey, ref long connectionKey);
	}
}
