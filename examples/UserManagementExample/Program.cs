/*
 * Runs the user management end to end on a fresh SQLite file. It resolves the data access through
 * the container, adds a user with an encrypted password and a group, joins them, and gives the
 * group the viewer Login privilege for product 6. It then verifies the login, grants the group
 * node access on repository 5 and checks that this reaches dossier type Clinical there. Finally it
 * stores a DMS account and a preference. Each step uses keys that earlier steps returned, so the
 * order matters.
 */
namespace UserManagementExample
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using VELTATIA.TRS.Common.Security.Cryptography;
	using VELTATIA.TRS.Viewer.Entity;
	using VELTATIA.TRS.Viewer.Plugin;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Interface;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;

	/// <summary>
	/// Sets the user management going on a fresh database, the way the viewer creates its classes.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			// The database that App.config names starts fresh on every run.
			File.Delete("UserManagementExample.db");

			// The false in each list matches the isTransaction parameter of the data access
			// constructors. The group business takes the data access resolved just before it.
			IUserGroupDBAccess userGroupDBAccess = DIContainerAccess.Instance.Resolve<IUserGroupDBAccess>(new List<object>() { false });
			IUserGroupBusiness userGroups = DIContainerAccess.Instance.Resolve<IUserGroupBusiness>(new List<object>() { userGroupDBAccess });
			IAclEntryDBAccess aclEntryDBAccess = DIContainerAccess.Instance.Resolve<IAclEntryDBAccess>(new List<object>() { false });

			long userKey = userGroups.AddUser(new TrsVwrUser() { Name = "jdoe", Password = new DesEncode("Passw0rd", false, "jdoe").EncryptValue });
			long groupKey = userGroups.AddGroup(new TrsVwrGroup() { Name = "Reviewers" });
			Console.WriteLine("Added user jdoe ({0}) and group Reviewers ({1})", userKey, groupKey);

			userGroups.AddUser2Group(groupKey, new List<long>() { userKey });
			Console.WriteLine("Groups of jdoe: {0}", string.Join(", ", userGroups.GetGroupofUser(userKey).ConvertAll(group => group.Name)));

			// The privilege is saved on the group key, so jdoe holds it only through the
			// membership added above.
			new UserPrivilegesBusiness(aclEntryDBAccess).SaveUserViewerAdminPrivileges(groupKey, 6, (long)ViewerAdminPrivileges.Login);
			TrsVwrUser user = new UserAuthenticateBusiness(aclEntryDBAccess).VerifyUserWithEncrypt("jdoe", "Passw0rd", false);
			Console.WriteLine("Logged in: {0}", user.FullName);

			const long repositoryKey = 5;
			long dossierTypeKey = DossierType.GetCombinedKeyFromName("Clinical", repositoryKey);
			GrantedObjectBusiness grants = new GrantedObjectBusiness(aclEntryDBAccess);
			grants.SaveViewerAccessPrivilege(repositoryKey, ObjectType.ARCHIVE_REPOSITORY, groupKey, (long)(ViewerAccessPrivilege.NODE_INFO | ViewerAccessPrivilege.NODE_ACCESS));
			// The entries are read with isCombined true so that the group's repository grant
			// counts. Repository 5 is passed as the parent for the dossier type lookup.
			List<ObjectAccess> access = grants.FindUserGrantedAccess(grants.GetUserGrantedAccess(userKey, 6, true), ObjectType.DOSSIER_TYPE, dossierTypeKey, userKey, true, repositoryKey);
			Console.WriteLine("May open dossier type Clinical in repository {0}: {1}", repositoryKey, grants.LoadViewerAccessPrivileges(access) > 0);

			UserMappingControlBusiness mappings = new UserMappingControlBusiness(new UserMappingControlDBAccess(false));
			mappings.UpdateUserMapping(user, "Documentum", "Archive", "jdoe_dms", "DmsPassw0rd", user.FullName);
			Console.WriteLine("DMS credential: {0} on {1}", user.Name, string.Join(", ", mappings.CreateDmsCredential(user).DmsMappings.ConvertAll(mapping => mapping.Dms + "/" + mapping.Volume + " as " + mapping.UserName)));

			userGroups.SaveUserPreferences(new List<UserPreference>() { new UserPreference() { UserKey = userKey, ConfigName = "Theme", ConfigValue = "Dark" } });
			Console.WriteLine("Preference Theme: {0}", userGroups.GetUserPreference(userKey, "Theme").ConfigValue);
		}
	}
}
