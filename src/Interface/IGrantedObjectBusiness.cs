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
		/// <summary>
		/// Gets the user granted access.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="productID">The product identifier.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>Lists of <see cref="ObjectAccess" /></returns>
		List<ObjectAccess> GetUserGrantedAccess(long userKey, long productID, bool isCombined);

		/// <summary>
		/// Gets the user access.
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="objectType">Type of the object.</param>
		/// <param name="productID">The product identifier.</param>
		/// <returns><see cref="ObjectAccess" /></returns>
		ObjectAccess GetUserAccess(long userKey, long objectKey, ObjectType objectType, long productID);

		/// <summary>
		/// Gets the granted user access.
		/// </summary>
		/// <param name="userAccesses">The user accesses.</param>
		/// <param name="type">The type.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <param name="parentRepositoryKey">Parent repository key</param>
		/// <returns><see cref="ObjectAccess" /></returns>
		List<ObjectAccess> FindUserGrantedAccess(List<ObjectAccess> userAccesses, ObjectType type, long objectKey, long userKey, bool isCombined, long parentRepositoryKey = 0);

		/// <summary>
		/// Find user accesses for dossier
		/// </summary>
		/// <param name="userAccesses">The user accesses.</param>
		/// <param name="dossier">The dossier.</param>
		/// <param name="type">The type.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>List of <see cref="ObjectAccess" /></returns>
		List<ObjectAccess> FindUserGrantedAccessForDossier(List<ObjectAccess> userAccesses, Dossier dossier, ObjectType type, long userKey, bool isCombined);

		/// <summary>
		/// Find user granted access for submission
		/// </summary>
		/// <param name="userAccesses">The user accesses.</param>
		/// <param name="dossier">The dossier.</param>
		/// <param name="submissionKey">The submission key.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>List of <see cref="ObjectAccess" /></returns>
		List<ObjectAccess> FindUserGrantedAccessForSubmission(List<ObjectAccess> userAccesses, Dossier dossier, long submissionKey, long userKey, bool isCombined);

		/// <summary>
		/// Loads the viewer access privileges.
		/// </summary>
		/// <param name="targetAccess">The target access.</param>
		/// <returns>Privilege</returns>
		long LoadViewerAccessPrivileges(List<ObjectAccess> targetAccess);

		/// <summary>
		/// Revokes the privileges.
		/// </summary>
		/// <param name="aclEntryKey">Acl Entry key</param>
		/// <returns>True or False</returns>
		bool RevokePrivileges(long aclEntryKey);

		/// <summary>
		/// Revokes the submission privileges.
		/// </summary>
		/// <param name="submission">The submission.</param>
		/// <returns>True or False</returns>
		bool RevokeSubmissionPrivileges(Submission submission);

		/// <summary>
		/// Saves the viewer access privilege.
		/// </summary>
		/// <param name="objectkey">The objectkey.</param>
		/// <param name="type">The type.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="privFlag">The priv flag.</param>
		/// <returns>True or False</returns>
		bool SaveViewerAccessPrivilege(long objectkey, ObjectType type, long userKey, long privFlag);

		/// <summary>
		/// Saves the viewer granted access.
		/// </summary>
		/// <param name="objectAccess">The object access information</param>
		/// <param name="moduleAccess">The module access<see cref="ObjectAccess" />.</param>
		/// <param name="modulePrivilege">The module privilege<see cref="ModulePrivilege" />.</param>
		/// <returns>True or False</returns>
		bool SaveViewerGrantedAccess(ObjectAccess objectAccess, ObjectAccess moduleAccess, ModulePrivilege modulePrivilege);

		/// <summary>
		/// Saves the viewer granted accesses.
		/// </summary>
		/// <param name="objectAccesses">The object accesses.</param>
		/// <returns> True or False</returns>
		bool SaveViewerGrantedAccesses(List<ObjectAccess> objectAccesses);

		/// <summary>
		/// Determines whether this instance has access privilege
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">The type of object.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="privilege">The privilege.</param>
		/// <param name="isCombined">is combined or not for security policy.</param>
		/// <returns>True or False</returns>
		bool HasAccessPrivilege(long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege, bool isCombined);

		/// <summary>
		/// Determines whether this instance has access privilege
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">The type of object.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns>True or False</returns>
		bool HasAccessPrivilege(long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege);

		/// <summary>
		/// Determines whether this instance has access privilege
		/// </summary>
		/// <param name="accesses">The accesses.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">The type of object.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="privilege">The privilege.</param>
		/// <param name="isCombined">is combined or not for security policy.</param>
		/// <returns>True or False</returns>
		bool HasAccessPrivilege(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege, bool isCombined);

		/// <summary>
		/// Determines whether this instance has access privilege
		/// </summary>
		/// <param name="accesses">The accesses.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">The type of object.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="privilege">The privilege.</param>
		/// <returns>True or False</returns>
		bool HasAccessPrivilege(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege);

		/// <summary>
		/// Gets the user highest privilege
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">Type of the object.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>Highest privilege</returns>
		long GetUserPrivilege(long userKey, ObjectType type, long objectKey, bool isCombined);

		/// <summary>
		/// User has access privilege to the object
		/// </summary>
		/// <param name="accesses">Accesses</param>
		/// <param name="userKey">User key</param>
		/// <param name="type">Object type</param>
		/// <param name="objectKey">Object key</param>
		/// <param name="isCombined">True for combined privilege</param>
		/// <returns>The output result</returns>
		bool HasAccessRight(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, bool isCombined);

		/// <summary>
		/// User has access privilege to the object
		/// </summary>
		/// <param name="accesses">The accesses.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">The type.</param>
		/// <param name="objectKey">The object key.</param>
		/// <returns>
		/// True or False
		/// </returns>
		bool HasAccessRight(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey);

		/// <summary>
		/// Determines whether [has access right] [the specified accesses].
		/// </summary>
		/// <param name="accesses">The accesses.</param>
		/// <param name="userKey">The user key.</param>
		/// <param name="dossier">The dossier.</param>
		/// <param name="type">The type.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>
		///   <c>true</c> if [has access right] [the specified accesses]; otherwise, <c>false</c>.
		/// </returns>
		bool HasAccessRight(List<ObjectAccess> accesses, long userKey, Dossier dossier, ObjectType type, bool isCombined);

		/// <summary>
		/// Determines whether [has access right] [the specified accesses].
		/// </summary>
		/// <param name="accesses">The accesses.</param>
		/// <param name="userId">The user identifier.</param>
		/// <param name="dossier">The dossier.</param>
		/// <param name="submission">The submission.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>
		/// true/false
		/// </returns>
		bool HasAccessRight(List<ObjectAccess> accesses, long userId, Dossier dossier, Submission submission, bool isCombined);

		/// <summary>
		/// User has access privilege to the object
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">The type.</param>
		/// <param name="objectKey">The object key.</param>
		/// <returns>
		/// True or False
		/// </returns>
		bool HasAccessRight(long userKey, ObjectType type, long objectKey);

		/// <summary>
		/// User has access privilege to the object
		/// </summary>
		/// <param name="userKey">The user key.</param>
		/// <param name="type">The type.</param>
		/// <param name="objectKey">The object key.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns>
		/// True or False
		/// </returns>
		bool HasAccessRight(long userKey, ObjectType type, long objectKey, bool isCombined);

		/// <summary>
		/// Gets the module privilege.
		/// </summary>
		/// <param name="userAccesses">The user accesses.</param>
		/// <param name="moduleAccess">The module access.</param>
		/// <param name="dossier">The dossier.</param>
		/// <param name="isCombined">if set to <c>true</c> [is combined].</param>
		/// <returns><see cref="ModulePrivilege" /></returns>
		ModulePrivilege GetModulePrivilege(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier = null, bool isCombined = false);

		/// <summary>
		/// Convert ModulePrivilege to privilege number
		/// </summary>
		/// <param name="modulePrivilege">The module privilege.</param>
		/// <returns>long</returns>
		long ConvertModulePrivilege(ModulePrivilege modulePrivilege);

		/// <summary>
		/// Determines whether [is support module level privilege] [the specified access].
		/// </summary>
		/// <param name="type">Type of the object.</param>
		/// <returns>True or False</returns>
		bool IsSupportModuleLevelPrivilege(ObjectType type);
	}
}
