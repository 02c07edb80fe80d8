using System;
using VELTATIA.TRS.Viewer.Entity;

namespace VELTATIA.TRS.Viewer.AuditTrail.Entity
{
	/// <summary>
	/// One entry of the audit trail.
	/// </summary>
	public class AuditTrailEntity
	{
		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		public ActionType ActionType { get; set; }

		/// <summary>
		/// Gets or sets the time of the action.
		/// </summary>
		public DateTime AuditDateTime { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the type of the object acted on.
		/// </summary>
		public ObjectType ObjectType { get; set; }

		/// <summary>
		/// Gets or sets the name of the user.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the parameters of the action.
		/// </summary>
		public string Parameters { get; set; }
	}
}
