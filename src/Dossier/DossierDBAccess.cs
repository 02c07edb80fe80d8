using System.Linq;
using VELTATIA.TRS.Viewer.DataAccess;
using VELTATIA.TRS.Viewer.Dossier.DataAccess.Interface;

namespace VELTATIA.TRS.Viewer.Dossier.DataAccess
{
	/// <summary>
	/// Reads the dossiers from SQLite.
	/// </summary>
	public class DossierDBAccess : BaseDBAccess, IDossierDBAccess
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DossierDBAccess"/> class.
		/// </summary>
		/// <param name="isTransaction">if set to <c>true</c> writes run in a transaction.</param>
		public DossierDBAccess(bool isTransaction)
			: base(isTransaction)
		{
		}

		/// <inheritdoc/>
		public string GetDossierType(long dossierKey, ref long repositoryKey, ref long connectionKey)
		{
			var dossier = Query("SELECT dossier_type, repository_key, connection_key FROM dossier WHERE id = @p0",
				record => new { Type = record.GetString(0), RepositoryKey = record.GetInt64(1), ConnectionKey = record.GetInt64(2) }, dossierKey).FirstOrDefault();
			if (dossier == null)
			{
				return string.Empty;
			}

			repositoryKey = dossier.RepositoryKey;
			connectionKey = dossier.ConnectionKey;
			return dossier.Type;
		}
	}
}
