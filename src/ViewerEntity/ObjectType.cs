namespace VELTATIA.TRS.Viewer.Entity
{
	/// <summary>
	/// The types of the objects that the viewer grants access to or records.
	/// </summary>
	public enum ObjectType
	{
		/// <summary>An archive repository.</summary>
		ARCHIVE_REPOSITORY = 1,

		/// <summary>A connection.</summary>
		CONNECTION = 2,

		/// <summary>A dossier type under a repository.</summary>
		DOSSIER_TYPE = 3,

		/// <summary>An eCTD dossier type under a connection.</summary>
		ECTD_DOSSIER_TYPE = 4,

		/// <summary>A dossier.</summary>
		DOSSIER = 5,

		/// <summary>A virtual dossier folder.</summary>
		VIRTUAL_DOSSIER_FOLDER = 6,

		/// <summary>A TMF view.</summary>
		TMF_VIEW = 7,

		/// <summary>A submission.</summary>
		SUBMISSION = 8,

		/// <summary>The modules of a dossier type.</summary>
		MODULE_DOSSIER_TYPE = 9,

		/// <summary>The modules of a dossier.</summary>
		MODULE_DOSSIER = 10,

		/// <summary>The modules of a submission.</summary>
		MODULE_SUBMISSION = 11,

		/// <summary>The modules of an archive repository.</summary>
		MODULE_ARCHIVE_REPOSITORY = 12,

		/// <summary>The modules of a connection.</summary>
		MODULE_CONNECTION = 13,

		/// <summary>The options of a single user.</summary>
		SingleUserOptions = 14,

		/// <summary>A user.</summary>
		USER = 15,

		/// <summary>A group.</summary>
		GROUP = 16
	}
}
