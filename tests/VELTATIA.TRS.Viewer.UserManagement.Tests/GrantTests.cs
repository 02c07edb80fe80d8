/*
 * Exercises GrantedObjectBusiness against the test database: saving, reading and revoking
 * per-object grants, batch saves, saving node and module-level entries together, and the rules by
 * which a dossier, dossier type or repository picks up access from a group, a parent or a combined
 * lookup. Each fact creates its own user, and sometimes a group, through the DatabaseTest helpers.
 * It writes grants and reads them back through the same business object, so every assertion checks
 * a round trip through the database. Entry builds the ObjectAccess values that are passed in.
 */
namespace VELTATIA.TRS.Viewer.UserManagement.Tests
{
	using System.Collections.Generic;
	using System.Linq;
	using VELTATIA.TRS.Viewer.Ectd.Entity;
	using VELTATIA.TRS.Viewer.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;
	using Xunit;
	using static AccessResolutionTests;

	/// <summary>
	/// Granting, resolving and module-level access through <see cref="GrantedObjectBusiness"/> on the database.
	/// </summary>
	public class GrantTests : DatabaseTest
	{
		/// <summary>
		/// Both node flags combined into one mask; the facts grant it and compare results against
		/// it.
		/// </summary>
		private const long Full = (long)(ViewerAccessPrivilege.NODE_INFO | ViewerAccessPrivilege.NODE_ACCESS);

		/// <summary>
		/// xUnit creates a new instance of the test class for every fact, so each fact gets its own
		/// business object.
		/// </summary>
		private readonly GrantedObjectBusiness _grants = new GrantedObjectBusiness(new AclEntryDBAccess(false));

		[Fact]
		public void GrantsAreSavedReadAndRevoked()
		{
			long user = AddViewerUser("mia", "pw");
			// The second save on the same object, type and user replaces the first, so the read
			// below returns only NODE_INFO rather than Full.
			Assert.True(_grants.SaveViewerAccessPrivilege(5, ObjectType.ARCHIVE_REPOSITORY, user, Full));
			Assert.True(_grants.SaveViewerAccessPrivilege(5, ObjectType.ARCHIVE_REPOSITORY, user, (long)ViewerAccessPrivilege.NODE_INFO));
			ObjectAccess grant = _grants.GetUserAccess(user, 5, ObjectType.ARCHIVE_REPOSITORY, 6);
			Assert.Equal((long)ViewerAccessPrivilege.NODE_INFO, grant.Privilege);
			// With false, only the one entry held by the user directly is listed.
			Assert.Single(_grants.GetUserGrantedAccess(user, 6, false));

			// Revoking by the entry's Key removes it, so the same lookup then returns null.
			Assert.True(_grants.RevokePrivileges(grant.Key));
			Assert.Null(_grants.GetUserAccess(user, 5, ObjectType.ARCHIVE_REPOSITORY, 6));
		}

		[Fact]
		public void BatchSavesAndRevokesAndSubmissionGrantsAreRevokedForEveryone()
		{
			long user = AddViewerUser("noah", "pw");
			long group = AddGroup("Reviewers", user);
			// This direct connection grant exists so the -1 entry in the batch below has something
			// to remove.
			_grants.SaveViewerAccessPrivilege(5, ObjectType.CONNECTION, user, Full);

			Assert.True(_grants.SaveViewerGrantedAccesses(new List<ObjectAccess>()
			{
				Entry(ObjectType.CONNECTION, 5, user, -1),
				Entry(ObjectType.SUBMISSION, 40, user, Full),
				Entry(ObjectType.SUBMISSION, 40, group, Full)
			}));
			// The batch entry with privilege -1 removed the connection grant saved above.
			Assert.Null(_grants.GetUserAccess(user, 5, ObjectType.CONNECTION, 6));
			// With true, the group's submission grant is counted alongside the user's own (2);
			// with false, only the user's own entry is listed (1).
			Assert.Equal(2, _grants.GetUserGrantedAccess(user, 6, true).Count);
			Assert.Single(_grants.GetUserGrantedAccess(user, 6, false));

			// Only the submission key is given, yet the grants of both the user and the group go,
			// leaving even the combined list empty.
			Assert.True(_grants.RevokeSubmissionPrivileges(new Submission() { SubmissionKey = 40 }));
			Assert.Empty(_grants.GetUserGrantedAccess(user, 6, true));
		}

		[Fact]
		public void NodeAndModuleLevelAreSavedTogetherAndReadBack()
		{
			long user = AddViewerUser("olga", "pw");
			var modules = new ModulePrivilege() { Privilege = Privilege.FULL_ACCESS, M2 = true, M3 = true };
			// One call saves the node entry and the module entry; the module flags come from the
			// ModulePrivilege argument, not from the entry's privilege of 0.
			Assert.True(_grants.SaveViewerGrantedAccess(Entry(ObjectType.ARCHIVE_REPOSITORY, 5, user, Full),
				Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, user, 0), modules));

			List<ObjectAccess> accesses = _grants.GetUserGrantedAccess(user, 6, false);
			ModulePrivilege read = _grants.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, user, 0));
			// Only M2 and M3 were set, so those are the only flags read back as true.
			Assert.Equal(new[] { false, true, true, false, false }, new[] { read.M1, read.M2, read.M3, read.M4, read.M5 });

			// Anything but FULL_ACCESS at module level deletes the stored module entry.
			ObjectAccess moduleEntry = accesses.Single(a => a.Type == ObjectType.MODULE_ARCHIVE_REPOSITORY);
			// The module entry is passed as read back from the database, with its stored key;
			// after a PARENT_INHERIT save, only the node entry is left.
			Assert.True(_grants.SaveViewerGrantedAccess(Entry(ObjectType.ARCHIVE_REPOSITORY, 5, user, Full), moduleEntry,
				new ModulePrivilege() { Privilege = Privilege.PARENT_INHERIT }));
			Assert.Single(_grants.GetUserGrantedAccess(user, 6, false));
		}

		[Fact]
		public void ADossierTypeWithNoModuleEntryInheritsItsRepositorysModuleEntry()
		{
			long user = AddViewerUser("tina", "pw");
			Assert.True(_grants.SaveViewerGrantedAccess(Entry(ObjectType.ARCHIVE_REPOSITORY, 542, user, Full),
				Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 542, user, 0), new ModulePrivilege() { Privilege = Privilege.FULL_ACCESS, M2 = true }));

			// No module entry exists for the Clinical dossier type in repository 542. The lookup
			// falls back to the repository's module entry and returns FULL_ACCESS with only M2
			// set.
			ModulePrivilege inherited = _grants.GetModulePrivilege(_grants.GetUserGrantedAccess(user, 6, false),
				Entry(ObjectType.MODULE_DOSSIER_TYPE, DossierType.GetCombinedKeyFromName("Clinical", 542), user, 0));
			Assert.Equal(Privilege.FULL_ACCESS, inherited.Privilege);
			Assert.Equal(new[] { false, true, false, false, false }, new[] { inherited.M1, inherited.M2, inherited.M3, inherited.M4, inherited.M5 });
		}

		[Fact]
		public void ADossierInheritsItsDossierTypeGrantThroughTheDossierTable()
		{
			long user = AddViewerUser("paul", "pw");
			long group = AddGroup("Clinicians", user);
			// Dossier 100 belongs to repository 5 with type Clinical; dossier 200 belongs only to
			// connection 8.
			Sql("INSERT INTO dossier (id, dossier_type, repository_key) VALUES (100, 'Clinical', 5)");
			Sql("INSERT INTO dossier (id, dossier_type, connection_key) VALUES (200, 'eCTD', 8)");
			// The dossier type grant goes to the group, so the user can reach it only through
			// membership.
			_grants.SaveViewerAccessPrivilege(DossierType.GetCombinedKeyFromName("Clinical", 5), ObjectType.DOSSIER_TYPE, group, Full);
			_grants.SaveViewerAccessPrivilege(8, ObjectType.CONNECTION, user, Full);

			// Traced: dossier 100 → type Clinical in repository 5 → the group's grant → Full, so
			// access holds and the privilege equals Full.
			Assert.True(_grants.HasAccessRight(user, ObjectType.DOSSIER, 100, true));
			Assert.Equal(Full, _grants.GetUserPrivilege(user, ObjectType.DOSSIER, 100, true));
			// Dossier 200 has no type grant; access comes from the user's own grant on its
			// connection 8.
			Assert.True(_grants.HasAccessRight(user, ObjectType.DOSSIER, 200));
			// Dossier 300 has no row in the dossier table, so no grant can be reached.
			Assert.False(_grants.HasAccessRight(user, ObjectType.DOSSIER, 300));
			Assert.True(_grants.HasAccessPrivilege(user, ObjectType.DOSSIER, 100, ViewerAccessPrivilege.NODE_INFO));
		}

		[Fact]
		public void UncombinedChecksDoNotInheritFromTheAllRepositoriesGrant()
		{
			long user = AddViewerUser("rosa", "pw");
			// The user's only grant is on the key of ArchiveRepository.ALL, not on repository 5.
			_grants.SaveViewerAccessPrivilege(ArchiveRepository.ALL.Key, ObjectType.ARCHIVE_REPOSITORY, user, Full);

			// With true, repository 5 inherits from the ALL grant.
			Assert.True(_grants.HasAccessRight(user, ObjectType.ARCHIVE_REPOSITORY, 5, true));
			// With false, no inheritance takes place: the privilege comes back as -1, and both
			// checks below fail.
			Assert.Equal(-1, _grants.GetUserPrivilege(user, ObjectType.ARCHIVE_REPOSITORY, 5, false));
			Assert.False(_grants.HasAccessRight(user, ObjectType.ARCHIVE_REPOSITORY, 5, false));
			Assert.False(_grants.HasAccessPrivilege(user, ObjectType.ARCHIVE_REPOSITORY, 5, ViewerAccessPrivilege.NODE_INFO, false));
		}

		[Fact]
		public void ACombinedModuleLookupLeavesTheModuleGrantWithTheUser()
		{
			long user = AddViewerUser("sam", "pw");
			long group = AddGroup("Team", user);
			long typeKey = DossierType.GetCombinedKeyFromName("Clinical", 5);
			_grants.SaveViewerAccessPrivilege(typeKey, ObjectType.DOSSIER_TYPE, group, Full);
			ObjectAccess moduleAccess = Entry(ObjectType.MODULE_DOSSIER_TYPE, typeKey, user, 0);

			// This combined lookup, with true, sees the group's dossier type grant. Its result is
			// discarded; the fact checks only that the save after it still writes the module entry
			// under the user.
			_grants.GetModulePrivilege(_grants.GetUserGrantedAccess(user, 6, true), moduleAccess, null, true);
			_grants.SaveViewerGrantedAccess(Entry(ObjectType.DOSSIER_TYPE, typeKey, user, Full), moduleAccess,
				new ModulePrivilege() { Privilege = Privilege.FULL_ACCESS, M1 = true });

			Assert.NotNull(_grants.GetUserAccess(user, typeKey, ObjectType.MODULE_DOSSIER_TYPE, 6));
			// The group holds the dossier type grant but no module entry.
			Assert.Null(_grants.GetUserAccess(group, typeKey, ObjectType.MODULE_DOSSIER_TYPE, 6));
		}
	}
}
