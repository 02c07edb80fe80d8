/*
 * Checks UserMappingControlBusiness: mappings from a viewer user to a DMS account, keyed by driver
 * and volume, with the DMS password stored encrypted. It also checks how CreateDmsCredential
 * builds a DmsCredential. Mappings set on the user object win; otherwise a cached credential is
 * reused; otherwise one is built from the stored mappings and put in the DmsAccessUtil cache.
 */
namespace VELTATIA.TRS.Viewer.UserManagement.Tests
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using VELTATIA.TRS.Common.Security.Cryptography;
	using VELTATIA.TRS.Viewer.DmsUtility;
	using VELTATIA.TRS.Viewer.UserManagement.DataAccess;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;
	using VELTATIA.TRS.Viewer.UserManagement.Logic;
	using VELTATIA.TRS.WCF.DMS.Domain;
	using Xunit;

	/// <summary>
	/// DMS user mappings and credentials through <see cref="UserMappingControlBusiness"/>.
	/// </summary>
	public class UserMappingTests : DatabaseTest
	{
		private readonly UserMappingControlBusiness _mappings = new UserMappingControlBusiness(new UserMappingControlDBAccess(false));

		[Fact]
		public void MappingsAreStoredEncryptedUpdatedListedAndDeleted()
		{
			long user = AddViewerUser("kate", "pw");
			// The last argument is the viewer user's name, which is also the DesEncode key used to
			// encrypt the DMS password.
			Assert.True(_mappings.InsertUserMapping(user, "Documentum", "vol1", "kdms", "dmspw", "kate"));
			UserMapping stored = _mappings.GetUserMappings(user).Single();
			// The stored password differs from the plain text, and DesEncode keyed by the same
			// user name recovers it.
			Assert.NotEqual("dmspw", stored.EncryptedPassword);
			Assert.Equal("dmspw", new DesEncode(stored.EncryptedPassword, true, "kate").DecryptValue);

			// For the current user the mapping of the same DMS and volume is updated, another one inserted.
			TrsVwrUser kate = _userGroups.GetUserbyName("kate");
			Assert.True(_mappings.UpdateUserMapping(kate, "Documentum", "vol1", "kdms2", "pw2", "kate"));
			Assert.True(_mappings.UpdateUserMapping(kate, "File System", "share", "kfs", "pw3", "kate"));
			Assert.Equal("kdms2", _mappings.GetUserMappingByKey(stored.Key).MappedUserName);
			// After one update and one insert, there are two mappings.
			Assert.Equal(2, _mappings.GetUserMappings(user).Count);
			Assert.Equal("kfs", _mappings.GetUserMappingsWithDmsDriver(user, "File System").Single().MappedUserName);

			Assert.True(_mappings.ModifyUserMapping(stored.Key, "Documentum", "vol2", "kdms3", "pw4", "kate"));
			Assert.Equal("vol2", _mappings.GetUserMappingByKey(stored.Key).Volume);
			// Assert.Throws requires the exact type System.Exception, so an unknown key must throw
			// a plain Exception, not a subclass.
			Assert.Throws<Exception>(() => _mappings.ModifyUserMapping(9999, "Documentum", "vol2", "x", "y", "kate"));

			Assert.True(_mappings.DeleteUserMapping(stored.Key));
			Assert.Null(_mappings.GetUserMappingByKey(stored.Key));
		}

		[Fact]
		public void CredentialComesFromOwnMappingsElseCacheElseStoredMappings()
		{
			long user = AddViewerUser("liam", "pw");
			_mappings.InsertUserMapping(user, "Documentum", "vol1", "ldms", "dmspw", "liam");
			TrsVwrUser liam = _userGroups.GetUserbyName("liam");

			// With no mappings on the user object and nothing cached, the credential is built from
			// the stored mapping with the password decrypted.
			DmsCredential stored = _mappings.CreateDmsCredential(liam);
			Assert.Equal("liam", stored.UserName);
			Assert.Equal("dmspw", stored.DmsMappings.Single().Password);
			// The credential just built is put in the cache under the user name as the same
			// instance.
			Assert.Same(stored, DmsAccessUtil.GetDmsCredentialFromCache("liam"));

			// A cached credential with mappings is kept.
			_mappings.DeleteUserMapping(_mappings.GetUserMappings(user).Single().Key);
			// The stored mapping is gone, yet the cached credential still has a mapping, so that
			// same instance is returned.
			Assert.Same(stored, _mappings.CreateDmsCredential(liam));

			liam.DmsMappings = new List<DmsMapping>() { DmsAccessUtil.CreateDmsMapping("SharePoint2013", "site", "lsp", "sppw", false) };
			// Mappings set on the user object are used in place of the cached credential.
			Assert.Equal("lsp", _mappings.CreateDmsCredential(liam).DmsMappings.Single().UserName);
		}
	}
}
