/*
 * Declares the viewer access operations. These save and revoke acl entries and read a user's
 * entries for a product. From such a list they resolve the entries that decide access to an
 * object, dossier or submission, then fold them into a privilege flag or a yes-or-no answer. The
 * list overloads work on entries loaded once through GetUserGrantedAccess, so many checks need one
 * read. The others load entries themselves. Module privileges are read into and packed from
 * ModulePrivilege.
 */
namespace VELTATIA.TRS.Viewer.UserManagement.Interface
{
	using System.Collections.Generic;
	using VELTATIA.TRS.Viewer.Ectd.Entity;
	using VELTATIA.TRS.Viewer.Entity;
	using VELTATIA.TRS.Viewer.Entity.DossierView;
	using VELTATIA.TRS.Viewer.UserManagement.Entity;

	/// <summary>
	/// Grants viewer access to objects and resolves it.
	/// </summary>
	public interface IGrantedObjectBusiness
	{
		List<ObjectAccess> GetUserGrantedAccess(long userKey, long productID, bool isCombined);
		ObjectAccess GetUserAccess(long userKey, long objectKey, ObjectType objectType, long productID);
		/// <summary>
		/// parentRepositoryKey defaults to 0 and gives the repository under which a dossier type
		/// key was combined. Returns null when nothing matches.
		/// </summary>
		List<ObjectAccess> FindUserGrantedAccess(List<ObjectAccess> userAccesses, ObjectType type, long objectKey, long userKey, bool isCombined, long parentRepositoryKey = 0);
		List<ObjectAccess> FindUserGrantedAccessForDossier(List<ObjectAccess> userAccesses, Dossier dossier, ObjectType type, long userKey, bool isCombined);
		List<ObjectAccess> FindUserGrantedAccessForSubmission(List<ObjectAccess> userAccesses, Dossier dossier, long submissionKey, long userKey, bool isCombined);
		/// <summary>
		/// Gives -1 for a null list or for a list holding only null.
		/// </summary>
		long LoadViewerAccessPrivileges(List<ObjectAccess> targetAccess);
		bool RevokePrivileges(long aclEntryKey);
		bool RevokeSubmissionPrivileges(Submission submission);
		bool SaveViewerAccessPrivilege(long objectkey, ObjectType type, long userKey, long privFlag);
		bool SaveViewerGrantedAccess(ObjectAccess objectAccess, ObjectAccess moduleAccess, ModulePrivilege modulePrivilege);
		bool SaveViewerGrantedAccesses(List<ObjectAccess> objectAccesses);
		bool HasAccessPrivilege(long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege, bool isCombined);
		bool HasAccessPrivilege(long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege);
		bool HasAccessPrivilege(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege, bool isCombined);
		bool HasAccessPrivilege(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege);
		long GetUserPrivilege(long userKey, ObjectType type, long objectKey, bool isCombined);
		bool HasAccessRight(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, bool isCombined);
		bool HasAccessRight(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey);
		bool HasAccessRight(List<ObjectAccess> accesses, long userKey, Dossier dossier, ObjectType type, bool isCombined);
		bool HasAccessRight(List<ObjectAccess> accesses, long userId, Dossier dossier, Submission submission, bool isCombined);
		bool HasAccessRight(long userKey, ObjectType type, long objectKey);
		bool HasAccessRight(long userKey, ObjectType type, long objectKey, bool isCombined);
		ModulePrivilege GetModulePrivilege(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier = null, bool isCombined = false);
		long ConvertModulePrivilege(ModulePrivilege modulePrivilege);
		/// <summary>
		/// True for module object types such as MODULE_DOSSIER, false for a plain repository.
		/// </summary>
		bool IsSupportModuleLevelPrivilege(ObjectType type);
	}
}
