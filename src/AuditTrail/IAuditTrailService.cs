using VELTATIA.TRS.Viewer.AuditTrail.Entity;

namespace VELTATIA.TRS.Viewer.AuditTrail.Service.Contract
{
	/// <summary>
	/// Records the audit trail.
	/// </summary>
	public interface IAuditTrailService
	{
		/// <summary>
		/// Adds an entry.
		/// </summary>
		/// <param name="audit">The entry.</param>
		/// <returns>The key of the new entry.</returns>
		int Add(AuditTrailEntity audit);
	}
}
