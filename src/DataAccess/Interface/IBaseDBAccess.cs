namespace VELTATIA.TRS.Viewer.DataAccess.Interface
{
	/// <summary>
	/// The transaction of a data access created with a transaction.
	/// </summary>
	public interface IBaseDBAccess
	{
		/// <summary>
		/// Undoes the writes of the open transaction; does nothing when none is open.
		/// </summary>
		void Rollback();

		/// <summary>
		/// Commits the open transaction; does nothing when none is open.
		/// </summary>
		void HandleTransaction();
	}
}
