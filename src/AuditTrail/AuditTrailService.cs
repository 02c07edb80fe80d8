using VELTATIA.TRS.Viewer.AuditTrail.Entity;
using VELTATIA.TRS.Viewer.AuditTrail.Service.Contract;
using VELTATIA.TRS.Viewer.DataAccess;

namespace VELTATIA.TRS.Viewer.AuditTrail.Service
{
	/// <summary>
	/// Records the audit trail in SQLite.
	/// </summary>
	public class AuditTrailService : BaseDBAccess, IAuditTrailService
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AuditTrailService"/> class.
		/// </summary>
		/// <param name="isTransaction">if set to <c>true</c> writes run in a transaction.</param>
		public AuditTrailService(bool isTransaction)
			: base(isTransaction)
		{
		}

		/// <inheritdoc/>
		public int Add(AuditTrailEntity audit)
		{
			return (int)Insert("INSERT INTO audit_trail (action_type, audit_date_time, description, object_type, user_name, parameters) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
				(long)audit.ActionType, audit.AuditDateTime.ToString("o"), audit.Description, (long)audit.ObjectType, audit.UserName, audit.Parameters);
		}
	}
}
