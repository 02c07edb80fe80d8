using System.Collections.Generic;

namespace VELTATIA.TRS.WCF.DMS.Domain
{
	/// <summary>
	/// The DMS accounts of one viewer user.
	/// </summary>
	public class DmsCredential
	{
		/// <summary>
		/// Gets or sets the name of the viewer user.
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// Gets or sets the DMS mappings.
		/// </summary>
		public List<DmsMapping> DmsMappings { get; set; }
	}
}
