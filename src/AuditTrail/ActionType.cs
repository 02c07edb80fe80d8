namespace VELTATIA.TRS.Viewer.AuditTrail.Entity
{
	/// <summary>
	/// The kinds of audited actions.
	/// </summary>
	public enum ActionType
	{
		/// <summary>Something was updated.</summary>
		Updated = 1
	}
}
