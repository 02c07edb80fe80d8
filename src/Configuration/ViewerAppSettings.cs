using System.Configuration;

namespace VELTATIA.TRS.Viewer.Configuration
{
	/// <summary>
	/// The settings of the viewer, from the appSettings of the application's .config file.
	/// </summary>
	public static class ViewerAppSettings
	{
		/// <summary>
		/// The connection string used when the .config file names none.
		/// </summary>
		private const string DefaultConnectionString = "Data Source=viewer.db";

		/// <summary>
		/// Gets whether Windows users are checked with the Win32 API instead of LDAP.
		/// </summary>
		/// <returns>The "CanAuthenticateUsingWin32Api" setting; <c>false</c> when absent.</returns>
		public static bool CanAuthenticateUsingWin32Api()
		{
			bool result;
			return bool.TryParse(ConfigurationManager.AppSettings["CanAuthenticateUsingWin32Api"], out result) && result;
		}

		/// <summary>
		/// Gets the connection string of the viewer's database.
		/// </summary>
		/// <returns>The "ConnectionString" setting, or a database file in the working folder.</returns>
		public static string GetConnectionString()
		{
			return ConfigurationManager.AppSettings["ConnectionString"] ?? DefaultConnectionString;
		}
	}
}
