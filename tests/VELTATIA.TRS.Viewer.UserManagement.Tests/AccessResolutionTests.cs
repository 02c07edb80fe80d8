/*
 * Exercises the list overloads of GrantedObjectBusiness on hand-built acl entries for user 10 and
 * group 20. A grant on a repository or connection reaches the dossier types and dossiers beneath
 * it, a direct entry on a node hides the broader grant, group entries count only when combined,
 * and nothing found loads as -1. For modules, an object's own module entry decides; full node
 * access without one grants every module, and a node denial denies all.
 */
namespace VELTATIA.TRS.Viewer.UserManagement.Tests
{
	using System.Collections.Generic;
	using VELTATIA.TRS.Viewer.Ectd.Entity;
	using VELTATIA.TRS.Viewer.Entity;
	using VELTATIA.TRS.Viewer.Entity.DossierView;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;
	using Xunit;

	/// <summary>
	/// Access and module privileges resolved over entry lists through <see cref="GrantedObjectBusiness"/>.
	/// </summary>
	public class AccessResolutionTests
	{
		private const long User = 10;
		private const long Group = 20;
		/// <summary>
		/// Both node flags ORed; the tests treat this as full access on a node.
		/// </summary>
		private const long Full = (long)(ViewerAccessPrivilege.NODE_INFO | ViewerAccessPrivilege.NODE_ACCESS);

		/// <summary>
		/// The data access is null, so these tests call only overloads that take an entry list.
		/// </summary>
		private readonly GrantedObjectBusiness _business = new GrantedObjectBusiness(null);

		/// <summary>
		/// Builds an entry on product 6 with the given object, owner and flag. key is the acl row
		/// id, 0 unless a test checks it.
		/// </summary>
		internal static ObjectAccess Entry(ObjectType type, long objectKey, long userKey, long privilege, long key = 0)
		{
			return new ObjectAccess() { Key = key, ObjectKey = objectKey, TypeCode = (long)type, UserKey = userKey, ProductKey = 6, Privilege = privilege };
		}

		[Fact]
		public void RepositoryGrantReachesDossierTypeDossierAndSubmission()
		{
			var accesses = new List<ObjectAccess>() { Entry(ObjectType.ARCHIVE_REPOSITORY, 5, User, Full) };
			var dossier = new Dossier() { DossierKey = 100, DossierType = "Clinical", Repository = new ArchiveRepository() { Key = 5 } };
			long typeKey = DossierType.GetCombinedKeyFromName("Clinical", 5);

			// The grant on repository 5 reaches the Clinical type, whose key is combined with
			// repository 5 and passed as parent, so it loads as Full.
			Assert.Equal(Full, _business.LoadViewerAccessPrivileges(_business.FindUserGrantedAccess(accesses, ObjectType.DOSSIER_TYPE, typeKey, User, true, 5)));
			Assert.True(_business.HasAccessRight(accesses, User, dossier, ObjectType.DOSSIER, true));
			Assert.True(_business.HasAccessRight(accesses, User, dossier, new Submission() { SubmissionKey = 7, DossierKey = 100 }, true));
			// The same dossier check answers false when isCombined is false, even though the entry
			// belongs to the user.
			Assert.False(_business.HasAccessRight(accesses, User, dossier, ObjectType.DOSSIER, false));
			Assert.False(_business.HasAccessRight(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 6, true));
		}

		[Fact]
		public void ConnectionGrantReachesEctdDossierTypeAndDossier()
		{
			var accesses = new List<ObjectAccess>() { Entry(ObjectType.CONNECTION, 8, User, Full) };
			var dossier = new Dossier() { DossierKey = 100, DossierType = "eCTD", Connection = new Connection() { Key = 8 } };

			// For eCTD the dossier type key is combined with connection 8, and the connection
			// grant reaches it.
			Assert.True(_business.HasAccessRight(accesses, User, ObjectType.ECTD_DOSSIER_TYPE, DossierType.GetCombinedKeyFromName("eCTD", 8), true));
			Assert.True(_business.HasAccessRight(accesses, User, dossier, ObjectType.DOSSIER, true));
		}

		[Fact]
		public void AllRepositoriesGrantStandsInUntilADirectEntryHidesIt()
		{
			var accesses = new List<ObjectAccess>() { Entry(ObjectType.ARCHIVE_REPOSITORY, ArchiveRepository.ALL.Key, User, Full) };
			Assert.True(_business.HasAccessRight(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 5, true));

			// A direct privilege-0 entry on repository 5 takes precedence over the ALL entry and
			// denies access.
			accesses.Add(Entry(ObjectType.ARCHIVE_REPOSITORY, 5, User, 0));
			Assert.False(_business.HasAccessRight(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 5, true));
		}

		[Fact]
		public void DirectDossierTypeEntryHidesTheRepositoryGrant()
		{
			long typeKey = DossierType.GetCombinedKeyFromName("Clinical", 5);
			var accesses = new List<ObjectAccess>()
			{
				Entry(ObjectType.ARCHIVE_REPOSITORY, 5, User, Full),
				Entry(ObjectType.DOSSIER_TYPE, typeKey, User, 0)
			};
			var dossier = new Dossier() { DossierKey = 100, DossierType = "Clinical", Repository = new ArchiveRepository() { Key = 5 } };

			// The type's own 0 entry hides the Full repository grant, and the dossier beneath
			// inherits that denial.
			Assert.False(_business.HasAccessRight(accesses, User, ObjectType.DOSSIER_TYPE, typeKey, true));
			Assert.False(_business.HasAccessRight(accesses, User, dossier, ObjectType.DOSSIER, true));
		}

		[Fact]
		public void GroupEntriesCountOnlyWhenCombined()
		{
			var accesses = new List<ObjectAccess>() { Entry(ObjectType.ARCHIVE_REPOSITORY, 5, Group, Full) };

			Assert.True(_business.HasAccessRight(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 5, true));
			Assert.False(_business.HasAccessRight(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 5, false));
			// Uncombined, the group entry is not found, so nothing loads and the result is -1.
			Assert.Equal(-1, _business.LoadViewerAccessPrivileges(_business.FindUserGrantedAccess(accesses, ObjectType.ARCHIVE_REPOSITORY, 5, User, false)));
		}

		[Fact]
		public void TmfViewCountsEveryEntryOnlyWhenCombined()
		{
			var accesses = new List<ObjectAccess>() { Entry(ObjectType.TMF_VIEW, 3, Group, Full) };

			// A group's TMF view entry grants the user access only when combined.
			Assert.True(_business.HasAccessRight(accesses, User, ObjectType.TMF_VIEW, 3, true));
			Assert.False(_business.HasAccessRight(accesses, User, ObjectType.TMF_VIEW, 3, false));
		}

		[Fact]
		public void NothingFoundLoadsAsMinusOne()
		{
			Assert.Equal(-1, _business.LoadViewerAccessPrivileges(null));
			Assert.Equal(-1, _business.LoadViewerAccessPrivileges(new List<ObjectAccess>() { null }));
			// An empty entry list finds nothing and returns null.
			Assert.Null(_business.FindUserGrantedAccess(new List<ObjectAccess>(), ObjectType.SUBMISSION, 1, User, true));
		}

		[Fact]
		public void ModulePrivilegesAtRepositoryAndConnectionLevel()
		{
			long modules = (long)(ModuleAccessPrivilege.MODULE_ACCESS_1 | ModuleAccessPrivilege.MODULE_ACCESS_3);
			var accesses = new List<ObjectAccess>()
			{
				Entry(ObjectType.ARCHIVE_REPOSITORY, 5, User, Full),
				Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, User, modules, 31),
				Entry(ObjectType.CONNECTION, 8, User, Full)
			};

			// Repository 5 has its own module entry with modules 1 and 3 and row key 31, so
			// exactly those modules are granted and the key is carried over.
			ModulePrivilege repository = _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, User, 0));
			Assert.Equal(Privilege.FULL_ACCESS, repository.Privilege);
			Assert.Equal(new[] { true, false, true, false, false }, new[] { repository.M1, repository.M2, repository.M3, repository.M4, repository.M5 });
			Assert.Equal(31, repository.key);

			// No module entry of its own: full node access grants every module.
			ModulePrivilege connection = _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_CONNECTION, 8, User, 0));
			Assert.True(connection.M1 && connection.M5);

			// A node-level denial denies every module.
			accesses[0].Privilege = 0;
			Assert.Equal(Privilege.NO_ACCESS, _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, User, 0)).Privilege);
		}

		[Fact]
		public void ModulePrivilegesAtDossierTypeLevelMergeOverGroups()
		{
			long typeKey = DossierType.GetCombinedKeyFromName("Clinical", 5);
			var accesses = new List<ObjectAccess>()
			{
				Entry(ObjectType.DOSSIER_TYPE, typeKey, User, Full),
				Entry(ObjectType.MODULE_DOSSIER_TYPE, typeKey, User, (long)ModuleAccessPrivilege.MODULE_ACCESS_2),
				Entry(ObjectType.DOSSIER_TYPE, typeKey, Group, Full),
				Entry(ObjectType.MODULE_DOSSIER_TYPE, typeKey, Group, (long)ModuleAccessPrivilege.MODULE_ACCESS_4)
			};

			// Uncombined, only the user's own module entry, module 2, applies.
			ModulePrivilege own = _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_DOSSIER_TYPE, typeKey, User, 0));
			Assert.True(own.M2);
			Assert.False(own.M4);

			// Combined, the group's module 4 is ORed in; module 1 stays off since neither entry
			// sets it.
			ModulePrivilege merged = _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_DOSSIER_TYPE, typeKey, User, 0), null, true);
			Assert.True(merged.M2 && merged.M4);
			Assert.False(merged.M1);
		}

		[Fact]
		public void ADossierTypeInheritsNoOtherUsersRepositoryModuleEntry()
		{
			long typeKey = DossierType.GetCombinedKeyFromName("Clinical", 5);
			var dossier = new Dossier() { DossierKey = 100, DossierType = "Clinical", Repository = new ArchiveRepository() { Key = 5 } };
			var accesses = new List<ObjectAccess>()
			{
				Entry(ObjectType.ARCHIVE_REPOSITORY, 5, Group, Full),
				Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, Group, (long)ModuleAccessPrivilege.MODULE_ACCESS_4),
				Entry(ObjectType.DOSSIER_TYPE, typeKey, User, Full)
			};

			// The user has no module entry at any level: full node access grants every module.
			ModulePrivilege type = _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_DOSSIER_TYPE, typeKey, User, 0));
			Assert.True(type.M1 && type.M4);
			// A Clinical dossier in repository 5 resolves the same way. The group's repository
			// module entry does not limit the user.
			ModulePrivilege inDossier = _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_DOSSIER, 100, User, 0), dossier);
			Assert.True(inDossier.M1 && inDossier.M4);
		}

		[Fact]
		public void ConvertModulePrivilegePacksTheFlagsThatAStoredEntryIsReadBackFrom()
		{
			// Packs M1 and M5 into a flag; stored as a repository module entry, it reads back as
			// exactly those two.
			long flag = _business.ConvertModulePrivilege(new ModulePrivilege() { M1 = true, M5 = true });
			var accesses = new List<ObjectAccess>()
			{
				Entry(ObjectType.ARCHIVE_REPOSITORY, 5, User, Full),
				Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, User, flag)
			};

			ModulePrivilege read = _business.GetModulePrivilege(accesses, Entry(ObjectType.MODULE_ARCHIVE_REPOSITORY, 5, User, 0));
			Assert.Equal(new[] { true, false, false, false, true }, new[] { read.M1, read.M2, read.M3, read.M4, read.M5 });
			Assert.True(_business.IsSupportModuleLevelPrivilege(ObjectType.MODULE_DOSSIER));
			Assert.False(_business.IsSupportModuleLevelPrivilege(ObjectType.ARCHIVE_REPOSITORY));
		}

		[Fact]
		public void HasAccessPrivilegeAnswersForThePrivilegeAskedFor()
		{
			var accesses = new List<ObjectAccess>() { Entry(ObjectType.ARCHIVE_REPOSITORY, 5, User, (long)ViewerAccessPrivilege.NODE_INFO) };

			// The entry holds only NODE_INFO, so asking for it succeeds, while asking for
			// NODE_ACCESS or about another repository fails.
			Assert.True(_business.HasAccessPrivilege(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 5, ViewerAccessPrivilege.NODE_INFO));
			Assert.False(_business.HasAccessPrivilege(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 5, ViewerAccessPrivilege.NODE_ACCESS));
			Assert.False(_business.HasAccessPrivilege(accesses, User, ObjectType.ARCHIVE_REPOSITORY, 6, ViewerAccessPrivilege.NODE_INFO));
		}
	}
}
