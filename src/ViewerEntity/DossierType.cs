using System.Text;

namespace VELTATIA.TRS.Viewer.Entity
{
	/// <summary>
	/// A dossier type, keyed by its name and the repository (or connection) it belongs to.
	/// </summary>
	public class DossierType
	{
		/// <summary>
		/// The number of low bits of a combined key that hold the repository key.
		/// </summary>
		private const int RepositoryBits = 40;

		/// <summary>
		/// Gets the combined key of a dossier type from its name and its repository key.
		/// </summary>
		/// <param name="typeName">The name of the type.</param>
		/// <param name="repositoryKey">The repository or connection key.</param>
		/// <returns>The combined key; the repository key stands in its low bits.</returns>
		public static long GetCombinedKeyFromName(string typeName, long repositoryKey)
		{
			// FNV-1a over the UTF-8 bytes: the same name gives the same key in every run.
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(typeName))
			{
				hash = (hash ^ b) * 16777619;
			}

			return ((long)(hash & 0x7FFFFF) << RepositoryBits) | (repositoryKey & ((1L << RepositoryBits) - 1));
		}

		/// <summary>
		/// Gets the repository (or connection) key back from a combined dossier type key.
		/// </summary>
		/// <param name="combinedKey">The combined key.</param>
		/// <param name="dossierType">The name of the type.</param>
		/// <returns>The repository or connection key.</returns>
		public static long GetRepositoryKey(long combinedKey, string dossierType = "")
		{
			return combinedKey & ((1L << RepositoryBits) - 1);
		}
	}
}
