namespace VELTATIA.TRS.Viewer.UserManagement.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VELTATIA.TRS.Common.Security.Base;
    using VELTATIA.TRS.Viewer.Dossier.DataAccess.Interface;
    using VELTATIA.TRS.Viewer.Dossier.Interface;
    using VELTATIA.TRS.Viewer.Ectd.Entity;
    using VELTATIA.TRS.Viewer.Entity;
    using VELTATIA.TRS.Viewer.Entity.DossierView;
    using VELTATIA.TRS.Viewer.Plugin;
    using VELTATIA.TRS.Viewer.UserManagement.DataAccess.Interface;
    using VELTATIA.TRS.Viewer.UserManagement.Entity;
    using VELTATIA.TRS.Viewer.UserManagement.Interface;
    using VELTATIA.TRS.Viewer.Utilities;
    using Entity = VELTATIA.TRS.Viewer.Entity;

    /// <summary>
    /// Grant Object Access for Users as needed
    /// </summary>
    public class GrantedObjectBusiness : BaseBusiness, IGrantedObjectBusiness
    {
        /// <summary>
        /// The db access
        /// </summary>
        private IAclEntryDBAccess _dbAccess;

        /// <summary>
        /// The dossier database access with transaction
        /// </summary>
        private IDossierDBAccess _dossierDBAccessWithTransaction;

        /// <summary>
        /// The dossier database access without transaction
        /// </summary>
        private IDossierDBAccess _dossierDBAccessWithoutTransaction;

        /// <summary>
        /// Initializes a new instance of the <see cref="GrantedObjectBusiness" /> class.
        /// </summary>
        /// <param name="dbAccess">The database access.</param>
        public GrantedObjectBusiness(IAclEntryDBAccess dbAccess)
            : base(null)
        {
            _dbAccess = dbAccess;
        }

        #region Private properties

        /// <summary>
        /// Gets the dossier database access.
        /// </summary>
        /// <param name="isTransaction">if set to <c>true</c> [is transaction].</param>
        /// <returns>
        /// Dossier db access interface
        /// </returns>
        private IDossierDBAccess GetDossierDBAccess(bool isTransaction = false)
        {
            if (isTransaction)
            {
                // Each kind of DB access is resolved once and cached per instance, keyed by
                // whether it runs in a transaction. The boolean is passed to the container as the
                // constructor argument.
                return _dossierDBAccessWithTransaction ?? (_dossierDBAccessWithTransaction = DIContainerAccess.Instance.Resolve<IDossierDBAccess>(new List<object> { true }));
            }

            return _dossierDBAccessWithoutTransaction ?? (_dossierDBAccessWithoutTransaction = DIContainerAccess.Instance.Resolve<IDossierDBAccess>(new List<object> { false }));
        }

        /// <summary>
        /// Gets the dossier manager business.
        /// </summary>
        /// <param name="isTransaction">if set to <c>true</c> [is transaction].</param>
        /// <returns>Dossier manager business interface</returns>
        private IDossierManagerBusiness GetDossierManagerBusiness(bool isTransaction = false)
        {
            // A new manager is resolved on every call. It is given a new TrsVwrUser, so lookups
            // through it do not run as the current user.
            return DIContainerAccess.Instance.Resolve<IDossierManagerBusiness>(new List<object> { GetDossierDBAccess(isTransaction), new TrsVwrUser() });
        }

        #endregion

        /// <summary>
        /// Gets the user granted access.
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <param name="productID">The product identifier.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>Lists of <see cref="ObjectAccess" /></returns>
        public List<ObjectAccess> GetUserGrantedAccess(long userKey, long productID, bool isCombined)
        {
            return _dbAccess.GetUserGrantedAccess(userKey, productID, isCombined);
        }

        /// <summary>
        /// Gets the user access.
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <param name="objectKey">The object key.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="productID">The product identifier.</param>
        /// <returns><see cref="ObjectAccess" /></returns>
        public ObjectAccess GetUserAccess(long userKey, long objectKey, ObjectType objectType, long productID)
        {
            return _dbAccess.GetUserGrantedAccess(userKey, objectKey, objectType, productID);
        }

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
        public List<ObjectAccess> FindUserGrantedAccess(List<ObjectAccess> userAccesses, ObjectType type, long objectKey, long userKey, bool isCombined, long parentRepositoryKey = 0)
        {
            // Types without a case return null. Callers read a null as "no access" (false or -1).
            switch (type)
            {
                case ObjectType.ARCHIVE_REPOSITORY:
                    return GetRepositoryPrivilege(userAccesses, objectKey, userKey, isCombined);
                case ObjectType.CONNECTION:
                    return GetConnectionPrivilege(userAccesses, objectKey, userKey, isCombined);
                case ObjectType.DOSSIER_TYPE:
                    return GetDossierTypePrivilege(userAccesses, objectKey, userKey, isCombined, parentRepositoryKey);
                case ObjectType.ECTD_DOSSIER_TYPE:
                    return GetEctdDossierTypePrivilege(userAccesses, objectKey, userKey, isCombined, parentRepositoryKey);
                // Real dossiers and virtual dossier folders share one lookup, which matches
                // entries of either type.
                case ObjectType.DOSSIER:
                case ObjectType.VIRTUAL_DOSSIER_FOLDER:
                    return GetDossierPrivilege(userAccesses, objectKey, userKey, isCombined);
                case ObjectType.TMF_VIEW:
                    return GetTMFViewPrivilege(userAccesses, objectKey, userKey, isCombined);
            }
            // For example, SUBMISSION is not handled here; submissions go through
            // FindUserGrantedAccessForSubmission, which needs the dossier to inherit from.
            return null;
        }

        /// <summary>
        /// Find user accesses for dossier
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="type">The type.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        public List<ObjectAccess> FindUserGrantedAccessForDossier(List<ObjectAccess> userAccesses, Dossier dossier, ObjectType type, long userKey, bool isCombined)
        {
            return GetDossierPrivilege(userAccesses, dossier, type, userKey, isCombined);
        }

        /// <summary>
        /// Find user granted access for submission
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="submissionKey">The submission key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        public List<ObjectAccess> FindUserGrantedAccessForSubmission(List<ObjectAccess> userAccesses, Dossier dossier, long submissionKey, long userKey, bool isCombined)
        {
            return GetSubmissionPrivilege(userAccesses, dossier, submissionKey, userKey, isCombined);
        }

        /// <summary>
        /// Loads the viewer access privileges.
        /// </summary>
        /// <param name="targetAccess">The target access.</param>
        /// <returns>Privilege</returns>
        public long LoadViewerAccessPrivileges(List<ObjectAccess> targetAccess)
        {
            // -1 means no privilege. The same value comes back for an empty list or a list holding
            // only nulls, and callers treat any value above 0 as access.
            if (targetAccess == null)
            {
                return -1;
            }

            Privileges privilege = null;
            foreach (var access in targetAccess)
            {
                if (access != null)
                {
                    // The stored privilege is first purified so that only viewer access bits take
                    // part in the combine.
                    var reformattedPrivilege = PrivilegeHelper.PurifyViewerAccessPrivilege(access.Privilege);
                    if (privilege == null)
                    {
                        privilege = PrivilegeHelper.LoadPrivileges(typeof(ViewerAccessPrivilege), reformattedPrivilege);
                    }
                    else
                    {
                        // Entries are merged one by one through CombinePrivilege, so the result is
                        // the combination of the user's entries and the group entries.
                        privilege = PrivilegeHelper.CombinePrivilege(typeof(ViewerAccessPrivilege), privilege, PrivilegeHelper.LoadPrivileges(typeof(ViewerAccessPrivilege), reformattedPrivilege));
                    }
                }
            }

            if (privilege == null)
            {
                return -1;
            }

            return privilege.GetPrivilegeFlag(typeof(ViewerAccessPrivilege));
        }

        /// <summary>
        /// Revokes the privileges.
        /// </summary>
        /// <param name="aclEntryKey">Acl Entry key</param>
        /// <returns>True or False</returns>
        public bool RevokePrivileges(long aclEntryKey)
        {
            return _dbAccess.RevokeUserGrantAccess(aclEntryKey);
        }

        /// <summary>
        /// Revokes the submission privileges.
        /// </summary>
        /// <param name="submission">The submission.</param>
        /// <returns>True or False</returns>
        public bool RevokeSubmissionPrivileges(Submission submission)
        {
            // Removes the grants on this submission under product key 6 for every user, not for a
            // single ACL entry.
            return _dbAccess.RevokeUserGrantAccess(submission.SubmissionKey, ObjectType.SUBMISSION, 6L);
        }

        /// <summary>
        /// Saves the viewer access privilege.
        /// </summary>
        /// <param name="objectkey">The objectkey.</param>
        /// <param name="type">The type.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="privFlag">The priv flag.</param>
        /// <returns>True or False</returns>
        public bool SaveViewerAccessPrivilege(long objectkey, ObjectType type, long userKey, long privFlag)
        {
            // The final false passes the same flag that node-level saves use; module-level saves
            // pass true instead.
            return _dbAccess.SaveUserGrantAccess(objectkey, type, userKey, 6L, privFlag, false);
        }

        /// <summary>
        /// Get Dossier/Submission with Object Access type
        /// </summary>
        /// <param name="objectAccess">Object Access Entity</param>
        /// <returns>Dossier</returns>
        private Dossier GeteCTDDossier(ObjectAccess objectAccess)
        {
            Dossier dossier = null;

            // Only dossiers and submissions resolve to a dossier here. Other types that support
            // module privileges still return null.
            if (IsSupportModuleLevelPrivilege(objectAccess.Type))
            {
                if (objectAccess.Type == ObjectType.SUBMISSION)
                {
                    var submission = GetDossierManagerBusiness().GetSubmissionByKey(objectAccess.ObjectKey);
                    if (submission != null)
                    {
                        // A submission's dossier is loaded as an eCTD application through its
                        // DossierKey.
                        dossier = GetDossierManagerBusiness().GetEctdApplicationByKey(submission.DossierKey);
                    }
                }
                else if (objectAccess.Type == ObjectType.DOSSIER)
                {
                    dossier = GetDossierManagerBusiness().GetEctdApplicationByKey(objectAccess.ObjectKey);
                }
            }

            return dossier;
        }

        /// <summary>
        /// Saves the viewer granted access.
        /// </summary>
        /// <param name="objectAccess">The object access information</param>
        /// <param name="moduleAccess">The module access<see cref="ObjectAccess" />.</param>
        /// <param name="modulePrivilege">The module privilege<see cref="ModulePrivilege" />.</param>
        /// <returns>True or False</returns>
        public bool SaveViewerGrantedAccess(ObjectAccess objectAccess, ObjectAccess moduleAccess, ModulePrivilege modulePrivilege)
        {
            var returnResult = true;

            // The node-level and module-level saves share one DB access. They do not run in a
            // transaction, so a module-level failure does not undo the node-level save.
            ExecuteActionWithoutDbTransaction<IAclEntryDBAccess>(dbAccess =>
            {
                returnResult = SaveViewerGrantedAccessForNodeLevel(objectAccess, dbAccess);
                // The module level is saved only when the node-level save succeeded and a module
                // privilege was supplied.
                if (returnResult && modulePrivilege != null)
                {
                    returnResult = SaveViewerGrantedAccessForModuleLevel(moduleAccess, modulePrivilege, dbAccess);
                }
            });

            return returnResult;
        }

        /// <summary>
        /// Saves the viewer granted access for node level.
        /// </summary>
        /// <param name="objectAccess"> Object access</param>
        /// <param name="dbAccess">The database access.</param>
        /// <returns> returnResult </returns>
        private bool SaveViewerGrantedAccessForNodeLevel(ObjectAccess objectAccess, IAclEntryDBAccess dbAccess)
        {
            bool returnResult = true;

            // A negative privilege means "revoke". An entry with no stored Key (0 or less) has
            // nothing to delete and counts as success.
            if (objectAccess.Privilege < 0L)
            {
                if (objectAccess.Key > 0)
                {
                    returnResult = dbAccess.RevokeUserGrantAccess(objectAccess.Key);
                }
            }
            else
            {
                // Any non-negative privilege, including 0, is saved as an explicit grant.
                returnResult = dbAccess.SaveUserGrantAccess(objectAccess.ObjectKey, objectAccess.Type, objectAccess.UserKey, 6L, objectAccess.Privilege, false);
            }

            return returnResult;
        }

        /// <summary>
        /// Saves the viewer granted accesses.
        /// </summary>
        /// <param name="objectAccesses">The object accesses.</param>
        /// <returns> True or False</returns>
        public bool SaveViewerGrantedAccesses(List<ObjectAccess> objectAccesses)
        {
            ExecuteActionWithoutDbTransaction<IAclEntryDBAccess>(db =>
            {
                objectAccesses.ForEach(item =>
                {
                    // A negative privilege removes the grant by object, type and user instead of
                    // by entry key, so items need no stored Key.
                    if (item.Privilege < 0L)
                    {
                        db.RevokeUserGrantAccessExecute(item.ObjectKey, item.Type, item.UserKey, 6L);
                        return;
                    }

                    db.SaveUserGrantAccessExecute(item.ObjectKey, item.Type, item.UserKey, 6L, item.Privilege);
                });
            });

            // The result is always true; the per-item Execute calls return nothing here.
            return true;
        }

        /// <summary>
        /// Determines whether this instance has access privilege
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <param name="type">The type of object.</param>
        /// <param name="objectKey">The object key.</param>
        /// <param name="privilege">The privilege.</param>
        /// <param name="isCombined">is combined or not for security policy.</param>
        /// <returns>True or False</returns>
        public bool HasAccessPrivilege(long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege, bool isCombined)
        {
            // The user's grants are loaded for product key 6 before they are resolved.
            var userAccesses = GetUserGrantedAccess(userKey, 6L, isCombined);
            return HasAccessPrivilege(userAccesses, userKey, type, objectKey, privilege, isCombined);
        }

        /// <summary>
        /// Determines whether this instance has access privilege
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <param name="type">The type of object.</param>
        /// <param name="objectKey">The object key.</param>
        /// <param name="privilege">The privilege.</param>
        /// <returns>True or False</returns>
        public bool HasAccessPrivilege(long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege)
        {
            return HasAccessPrivilege(userKey, type, objectKey, privilege, true);
        }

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
        public bool HasAccessPrivilege(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege, bool isCombined)
        {
            var result = FindUserGrantedAccess(accesses, type, objectKey, userKey, isCombined);
            if (result == null)
            {
                return false;
            }

            // The resolved flag must hold the privilege asked for.
            var flag = LoadViewerAccessPrivileges(result);
            return flag > 0 && PrivilegeHelper.LoadPrivileges(typeof(ViewerAccessPrivilege), flag).GetPrivilege(privilege);
        }

        /// <summary>
        /// Determines whether this instance has access privilege   
        /// </summary>
        /// <param name="accesses">The accesses.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="type">The type of object.</param>
        /// <param name="objectKey">The object key.</param>
        /// <param name="privilege">The privilege.</param>
        /// <returns>True or False</returns>
        public bool HasAccessPrivilege(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, ViewerAccessPrivilege privilege)
        {
            return HasAccessPrivilege(accesses, userKey, type, objectKey, privilege, true);
        }

        /// <summary>
        /// Gets the user highest privilege
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <param name="type">Type of the object.</param>
        /// <param name="objectKey">The object key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>Highest privilege</returns>
        public long GetUserPrivilege(long userKey, ObjectType type, long objectKey, bool isCombined)
        {
            // -1 is returned when the object type has no resolver.
            var result = -1L;
            var userAccesses = GetUserGrantedAccess(userKey, 6L, isCombined);
            userAccesses = FindUserGrantedAccess(userAccesses, type, objectKey, userKey, isCombined);
            if (userAccesses != null)
            {
                result = LoadViewerAccessPrivileges(userAccesses);
            }

            return result;
        }

        /// <summary>
        /// User has access privilege to the object
        /// </summary>
        /// <param name="accesses">Accesses</param>
        /// <param name="userKey">User key</param>
        /// <param name="type">Object type</param>
        /// <param name="objectKey">Object key</param>
        /// <param name="isCombined">True for combined privilege</param>
        /// <returns>The output result</returns>
        public bool HasAccessRight(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey, bool isCombined)
        {
            var result = FindUserGrantedAccess(accesses, type, objectKey, userKey, isCombined);
            if (result == null)
            {
                return false;
            }


            // Any positive flag counts as a right; 0 (a present entry with no bits set) and -1
            // (nothing found) both deny.
            return LoadViewerAccessPrivileges(result) > 0;
        }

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
        public bool HasAccessRight(List<ObjectAccess> accesses, long userKey, ObjectType type, long objectKey)
        {
            return HasAccessRight(accesses, userKey, type, objectKey, true);
        }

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
        public bool HasAccessRight(List<ObjectAccess> accesses, long userKey, Dossier dossier, ObjectType type, bool isCombined)
        {
            var result = FindUserGrantedAccessForDossier(accesses, dossier, type, userKey, isCombined);
            if (result == null)
            {
                return false;
            }

            return LoadViewerAccessPrivileges(result) > 0;
        }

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
        public bool HasAccessRight(List<ObjectAccess> accesses, long userId, Dossier dossier, Submission submission, bool isCombined)
        {
            var result = FindUserGrantedAccessForSubmission(accesses, dossier, submission.SubmissionKey, userId, isCombined);
            if (result == null)
            {
                return false;
            }

            return LoadViewerAccessPrivileges(result) > 0;
        }

        /// <summary>
        /// User has access privilege to the object
        /// </summary>
        /// <param name="userKey">The user key.</param>
        /// <param name="type">The type.</param>
        /// <param name="objectKey">The object key.</param>
        /// <returns>
        /// True or False
        /// </returns>
        public bool HasAccessRight(long userKey, ObjectType type, long objectKey)
        {
            return HasAccessRight(userKey, type, objectKey, true);
        }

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
        public bool HasAccessRight(long userKey, ObjectType type, long objectKey, bool isCombined)
        {
            var accesses = GetUserGrantedAccess(userKey, 6L, isCombined);
            return HasAccessRight(accesses, userKey, type, objectKey, isCombined);
        }

        /// <summary>
        /// Gets the connection privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="key">The key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetConnectionPrivilege(List<ObjectAccess> userAccesses, long key, long userKey, bool isCombined)
        {
            var result = userAccesses.Where(access => access.Type == ObjectType.CONNECTION && access.ObjectKey == key && access.UserKey == userKey).ToList();
            if (isCombined)
            {
                if (result.Count == 0)
                {
                    // The user's own connection entry wins. Only when there is none does the
                    // all-repositories grant stand in for it.
                    result.AddRange(userAccesses.Where(access => access.Type == ObjectType.ARCHIVE_REPOSITORY && access.ObjectKey == ArchiveRepository.ALL.Key && access.UserKey == userKey).ToList());
                }

                foreach (var groupKey in GetListGroupKeys(userAccesses, userKey))
                {
                    // Recurses with only the group's own entries, so in that call GetListGroupKeys
                    // finds no other keys and the recursion stops after one level.
                    result.AddRange(GetConnectionPrivilege(userAccesses.Where(access => access.UserKey == groupKey).ToList(), key, groupKey, isCombined));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the repository privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="key">The key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetRepositoryPrivilege(List<ObjectAccess> userAccesses, long key, long userKey, bool isCombined)
        {
            var result = userAccesses.Where(access => access.Type == ObjectType.ARCHIVE_REPOSITORY && access.ObjectKey == key && access.UserKey == userKey).ToList();
            if (isCombined)
            {
                if (result.Count == 0)
                {
                    // The same fallback as for connections: a direct repository entry hides the
                    // user's all-repositories grant.
                    result.AddRange(userAccesses.Where(access => access.Type == ObjectType.ARCHIVE_REPOSITORY && access.ObjectKey == ArchiveRepository.ALL.Key && access.UserKey == userKey).ToList());
                }

                foreach (var groupKey in GetListGroupKeys(userAccesses, userKey))
                {
                    result.AddRange(GetRepositoryPrivilege(userAccesses.Where(access => access.UserKey == groupKey).ToList(), key, groupKey, isCombined));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the dossier type privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="key">The key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <param name="repoKey">Repository key</param>
        /// <param name="dossierType">Dossier Type</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetDossierTypePrivilege(List<ObjectAccess> userAccesses, long key, long userKey, bool isCombined, long repoKey, string dossierType = "")
        {
            var result = userAccesses.Where(access => access.Type == ObjectType.DOSSIER_TYPE && access.ObjectKey == key && access.UserKey == userKey).ToList();
            if (isCombined)
            {
                if (result.Count == 0)
                {
                    // The repository or connection key is derived from the combined dossier type
                    // key. The parent lookup is used only when the type has no entry of its own.
                    var repositoryKey = DossierType.GetRepositoryKey(key, dossierType);
                    // A positive repoKey means the dossier type lives under an archive repository;
                    // otherwise its parent is looked up as a connection.
                    if (repoKey > 0)
                    {
                        result.AddRange(GetRepositoryPrivilege(userAccesses.Where(access => access.UserKey == userKey).ToList(),
                            repositoryKey, userKey, isCombined));
                    }
                    else
                    {
                        result.AddRange(GetConnectionPrivilege(userAccesses.Where(access => access.UserKey == userKey).ToList(),
                            repositoryKey, userKey, isCombined));
                    }
                }

                foreach (var groupKey in GetListGroupKeys(userAccesses, userKey))
                {
                    result.AddRange(GetDossierTypePrivilege(userAccesses.Where(access => access.UserKey == groupKey).ToList(),
                        key, groupKey, isCombined, repoKey, dossierType));
                }
            }

            return result;
        }


        /// <summary>
        /// Gets the ectd dossier type privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="key">The key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <param name="repoKey">Repository key</param>
        /// <param name="dossierType">Dossier Type</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetEctdDossierTypePrivilege(List<ObjectAccess> userAccesses, long key, long userKey, bool isCombined, long repoKey, string dossierType = "")
        {
            var result = userAccesses.Where(access => access.Type == ObjectType.ECTD_DOSSIER_TYPE && access.ObjectKey == key && access.UserKey == userKey).ToList();
            if (isCombined)
            {
                if (result.Count == 0)
                {
                    // eCTD dossier types always take a connection as their parent, so repoKey is
                    // not consulted here.
                    var repositoryKey = DossierType.GetRepositoryKey(key, dossierType);

                    result.AddRange(GetConnectionPrivilege(userAccesses.Where(access => access.UserKey == userKey).ToList(), repositoryKey, userKey, isCombined));
                }

                foreach (var groupKey in GetListGroupKeys(userAccesses, userKey))
                {
                    result.AddRange(GetEctdDossierTypePrivilege(userAccesses.Where(access => access.UserKey == groupKey).ToList(), key, groupKey, isCombined, repoKey, dossierType));
                }
            }

            return result;
        }


        /// <summary>
        /// Gets the dossier privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="key">The key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetDossierPrivilege(List<ObjectAccess> userAccesses, long key, long userKey, bool isCombined)
        {
            var result = userAccesses.Where(access => (access.Type == ObjectType.DOSSIER ||
                                                       access.Type == ObjectType.VIRTUAL_DOSSIER_FOLDER) &&
                                                      (access.ObjectKey == key && access.UserKey == userKey)).ToList();
            if (isCombined)
            {
                if (result.Count == 0)
                {
                    long repositoryKey = 0;
                    long connectionKey = 0;
                    // Looks up the dossier's type name and its owning repository or connection
                    // from the database, using a non-transactional access. Both keys start at 0
                    // and only one of them is expected to be set.
                    string typeName = DIContainerAccess.Instance.Resolve<IDossierDBAccess>(new List<object> { false }).GetDossierType(key, ref repositoryKey, ref connectionKey);

                    // An empty type name leaves the result empty, so inheritance stops at the
                    // dossier level.
                    if (typeName.Length > 0)
                    {
                        // The combined type key is built from the type name and the repository
                        // key, or the connection key when there is no repository. This choice must
                        // match the key used when the dossier type grant was saved.
                        var objTypeKey = DossierType.GetCombinedKeyFromName(typeName, repositoryKey == 0 ? connectionKey : repositoryKey);
                        // A dossier under a repository inherits from an ordinary dossier type; a
                        // dossier with only a connection inherits from an eCTD dossier type.
                        if (repositoryKey > 0)
                        {
                            result.AddRange(GetDossierTypePrivilege(userAccesses.Where(item => item.UserKey == userKey).ToList(), objTypeKey, userKey, isCombined, repositoryKey));
                        }
                        else
                        {
                            result.AddRange(GetEctdDossierTypePrivilege(userAccesses.Where(item => item.UserKey == userKey).ToList(), objTypeKey, userKey, isCombined, repositoryKey));
                        }
                    }
                }

                foreach (var groupKey in GetListGroupKeys(userAccesses, userKey))
                {
                    result.AddRange(GetDossierPrivilege(userAccesses.Where(access => access.UserKey == groupKey).ToList(), key, groupKey, isCombined));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the dossier privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="type">The type.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetDossierPrivilege(List<ObjectAccess> userAccesses, Dossier dossier, ObjectType type, long userKey, bool isCombined)
        {
            // Unlike the key-based overload, this one matches only the given type and reads the
            // parent keys from the dossier object instead of the database.
            var result = userAccesses.Where(access => access.Type == type && access.ObjectKey == dossier.DossierKey && access.UserKey == userKey).ToList();
            if (isCombined)
            {
                if (result.Count == 0)
                {
                    var repositoryKey = dossier.Repository == null ? 0 : dossier.Repository.Key;
                    var connectionKey = dossier.Connection == null ? 0 : dossier.Connection.Key;
                    var typeName = dossier.DossierType;
                    // DossierType must not be null here; the Length check assumes a string is
                    // present.
                    if (typeName.Length > 0)
                    {
                        var objTypeKey = DossierType.GetCombinedKeyFromName(typeName, repositoryKey == 0 ? connectionKey : repositoryKey);
                        if (repositoryKey > 0)
                        {
                            result.AddRange(GetDossierTypePrivilege(userAccesses.Where(access => access.UserKey == userKey).ToList(), objTypeKey, userKey, isCombined, repositoryKey, typeName));
                        }
                        else
                        {
                            result.AddRange(GetEctdDossierTypePrivilege(userAccesses.Where(access => access.UserKey == userKey).ToList(), objTypeKey, userKey, isCombined, repositoryKey, typeName));
                        }
                    }
                }

                foreach (var groupKey in GetListGroupKeys(userAccesses, userKey))
                {
                    result.AddRange(GetDossierPrivilege(userAccesses.Where(access => access.UserKey == groupKey).ToList(), dossier, type, groupKey, isCombined));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the tmf view privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="key">The key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetTMFViewPrivilege(List<ObjectAccess> userAccesses, long key, long userKey, bool isCombined)
        {
            // With isCombined the user key is ignored, so entries of every user and group in the
            // list for this view count. Without it, only the user's own entry counts. There is no
            // inheritance from parent objects for views.
            return userAccesses.Where(a => (a.Type == ObjectType.TMF_VIEW) && (a.ObjectKey == key) && ((isCombined == false && a.UserKey == userKey) || (isCombined))).ToList();
        }

        /// <summary>
        /// Gets the submission privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="submissionKey">The submission key.</param>
        /// <param name="userKey">The user key.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns>List of <see cref="ObjectAccess" /></returns>
        private List<ObjectAccess> GetSubmissionPrivilege(List<ObjectAccess> userAccesses, Dossier dossier, long submissionKey, long userKey, bool isCombined)
        {
            var result = userAccesses.Where(access => access.Type == ObjectType.SUBMISSION && access.ObjectKey == submissionKey && access.UserKey == userKey).ToList();
            if (isCombined)
            {
                if (result.Count == 0)
                {
                    // A submission without its own entry inherits from its dossier, always looked
                    // up as DOSSIER.
                    result.AddRange(GetDossierPrivilege(userAccesses.Where(access => access.UserKey == userKey).ToList(), dossier, ObjectType.DOSSIER, userKey, isCombined));
                }

                foreach (var groupKey in GetListGroupKeys(userAccesses, userKey))
                {
                    result.AddRange(GetSubmissionPrivilege(userAccesses.Where(access => access.UserKey == groupKey).ToList(), dossier, submissionKey, groupKey, isCombined));
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the list group keys.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="userKey">The user key.</param>
        /// <returns>List of user groupKeys of User</returns>
        private List<long> GetListGroupKeys(List<ObjectAccess> userAccesses, long userKey)
        {
            List<long> groupKeys = new List<long>();
            foreach (var item in userAccesses)
            {
                // Any entry whose UserKey differs from the given user is treated as a group key.
                // The list is therefore expected to hold only the user's own entries plus those of
                // the user's groups. Example: entries for users 10, 20, 20 and 30, asked for 10,
                // give groups [20, 30].
                if (item.UserKey != userKey && !groupKeys.Contains(item.UserKey))
                {
                    groupKeys.Add(item.UserKey);
                }
            }

            return groupKeys;
        }

        #region Module privilege level

        /// <summary>
        /// Gets the module privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns><see cref="ModulePrivilege" /></returns>
        public ModulePrivilege GetModulePrivilege(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier = null, bool isCombined = false)
        {
            // This default of NO_ACCESS is returned only for module types with no case.
            ModulePrivilege result = new ModulePrivilege() { Privilege = Entity.Privilege.NO_ACCESS };

            switch (moduleAccess.Type)
            {
                case ObjectType.MODULE_DOSSIER_TYPE:
                    return GetDossierTypeModulePrivilege(userAccesses, moduleAccess, dossier, isCombined);
                case ObjectType.MODULE_DOSSIER:
                    return GetDossierModulePrivilege(userAccesses, moduleAccess, dossier, isCombined);
                case ObjectType.MODULE_SUBMISSION:
                    return GetSubmissionModulePrivilege(userAccesses, moduleAccess, dossier, isCombined);
                // A plain repository type is treated the same as a module repository.
                case ObjectType.ARCHIVE_REPOSITORY:
                    return GetModulePrivilegeForRepositoryLevel(userAccesses, moduleAccess, isCombined);
                case ObjectType.MODULE_ARCHIVE_REPOSITORY:
                    return GetModulePrivilegeForRepositoryLevel(userAccesses, moduleAccess, isCombined);
                case ObjectType.MODULE_CONNECTION:
                    return GetModulePrivilegeForConnectionLevel(userAccesses, moduleAccess, isCombined);
            }

            return result;
        }

        /// <summary>
        /// Saves the viewer granted access for module level.
        /// </summary>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="modulePrivilege">The module privilege.</param>
        /// <param name="dbAccess">The database access.</param>
        /// <returns>True or False</returns>
        private bool SaveViewerGrantedAccessForModuleLevel(ObjectAccess moduleAccess, ModulePrivilege modulePrivilege, IAclEntryDBAccess dbAccess)
        {
            bool returnResult = true;

            if (modulePrivilege == null)
            {
                return returnResult;
            }

            // Anything other than FULL_ACCESS, including PARENT_INHERIT, deletes the stored module
            // entry, so the module level falls back to inheritance. An entry with no Key has
            // nothing to delete.
            if (modulePrivilege.Privilege != Entity.Privilege.FULL_ACCESS)
            {
                if (moduleAccess.Key > 0)
                {
                    returnResult = dbAccess.RevokeUserGrantAccess(moduleAccess.Key);
                }
            }
            else
            {
                // The five module flags are packed into one ModuleAccessPrivilege flag and saved
                // with true as the last argument, which differs from the node-level saves.
                var privilegeNum = ConvertModulePrivilege(modulePrivilege);

                returnResult = dbAccess.SaveUserGrantAccess(moduleAccess.ObjectKey, moduleAccess.Type, moduleAccess.UserKey, 6L, privilegeNum, true);
            }

            return returnResult;
        }

        /// <summary>
        /// Gets the module privilege for parent object.
        /// </summary>
        /// <param name="objectAccess">The object access.</param>
        /// <param name="userAccess">The user access.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <returns>Module Privilege</returns>
        private ModulePrivilege GetModulePrivilegeForParentObject(ObjectAccess objectAccess, List<ObjectAccess> userAccess, ObjectAccess moduleAccess, Dossier dossier)
        {
            ModulePrivilege result = null;

            switch (moduleAccess.Type)
            {
                case ObjectType.MODULE_CONNECTION:
                    // Connection and repository both resolve through the dossier type lookup with
                    // the object's own key. GetDossierTypePrivilegeUncombined then falls back to
                    // the repository derived from that key.
                    result = GetModulePrivilegeForRepository(userAccess, objectAccess.ObjectKey, moduleAccess.UserKey);
                    break;
                case ObjectType.MODULE_ARCHIVE_REPOSITORY:
                    result = GetModulePrivilegeForRepository(userAccess, objectAccess.ObjectKey, moduleAccess.UserKey);
                    break;
                case ObjectType.MODULE_DOSSIER_TYPE:
                    var repositoryKey = DossierType.GetRepositoryKey(moduleAccess.ObjectKey);
                    result = GetModulePrivilegeForRepository(userAccess, repositoryKey, moduleAccess.UserKey);
                    break;
                case ObjectType.MODULE_DOSSIER:
                    // Non-eCTD dossiers (compared case-insensitively) have no module-level parent,
                    // so null is returned for them.
                    if (dossier != null && !dossier.DossierType.Equals("Non-eCTD", StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = GetModulePrivilegeForParentOfEctdDossier(userAccess, dossier, moduleAccess.UserKey);
                    }

                    break;
                case ObjectType.MODULE_SUBMISSION:
                    if (dossier != null && !dossier.DossierType.Equals("Non-eCTD", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A submission's parent is its dossier, resolved on the user's own entries
                        // only (isCombined false).
                        var dossierAccess = new ObjectAccess()
                        {
                            ObjectKey = dossier.DossierKey,
                            TypeCode = (long)ObjectType.MODULE_DOSSIER,
                            UserKey = moduleAccess.UserKey,
                            ProductKey = 6
                        };
                        result = GetDossierModulePrivilege(userAccess, dossierAccess, dossier, false);
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the module privilege for parent of ectd dossier.
        /// </summary>
        /// <param name="userAccess">The user access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="userKey">The user key.</param>
        /// <returns><see cref="ModulePrivilege" /></returns>
        private ModulePrivilege GetModulePrivilegeForParentOfEctdDossier(List<ObjectAccess> userAccess, Dossier dossier, long userKey)
        {
            ModulePrivilege result = null;
            long repositoryKey = dossier.Repository == null ? 0 : dossier.Repository.Key;
            long connectionKey = dossier.Connection == null ? 0 : dossier.Connection.Key;
            string typeName = dossier.DossierType;

            if (typeName.Length > 0)
            {
                // A dossier under a repository inherits from its dossier type; with only a
                // connection it inherits from the connection. When neither key is positive, the
                // result stays null.
                if (repositoryKey > 0)
                {
                    var objectAccess = new ObjectAccess()
                    {
                        ObjectKey = DossierType.GetCombinedKeyFromName(typeName, repositoryKey),
                        TypeCode = (long)ObjectType.MODULE_DOSSIER_TYPE,
                        UserKey = userKey,
                        ProductKey = 6
                    };
                    result = GetDossierTypeModulePrivilege(userAccess, objectAccess, dossier, false);
                }
                else if (connectionKey > 0)
                {
                    var objectAccess = new ObjectAccess()
                    {
                        Key = connectionKey,
                        ObjectKey = connectionKey,
                        TypeCode = (long)ObjectType.MODULE_ARCHIVE_REPOSITORY,
                        UserKey = userKey,
                        ProductKey = 6
                    };
                    result = GetModulePrivilegeForConnectionLevel(userAccess, objectAccess, false);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the dossier type module privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns><see cref="ModulePrivilege" /></returns>
        private ModulePrivilege GetDossierTypeModulePrivilege(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier, bool isCombined)
        {
            ModulePrivilege result = new ModulePrivilege() { Privilege = Entity.Privilege.NO_ACCESS };
            // The stored module entry must match type, object key and user exactly. It decides
            // whether a key is reported back.
            ObjectAccess userAccess = userAccesses.Where(access => access.Type == moduleAccess.Type && access.ObjectKey == moduleAccess.ObjectKey && access.UserKey == moduleAccess.UserKey).FirstOrDefault();
            // The node-level privilege for this type is resolved without groups. Its flag picks
            // the branch below: read it as inherit, deny or full.
            List<ObjectAccess> itemOfObjectAccesses = GetObjectAccessesWithoutCombiningModulePrivilege(userAccesses, moduleAccess, null);
            long userPrivileges = LoadViewerAccessPrivileges(itemOfObjectAccesses);
            Entity.Privilege privilege = GetViewerAccessPrivilege(userPrivileges, false);
            // This reads dossier.Repository.Key directly, so a dossier passed in here must have a
            // repository. When the user has no module entry for that repository, the user's first
            // module repository entry of any key is used instead.
            ObjectAccess parentAccess = dossier != null ? userAccesses.FirstOrDefault(item => item.ObjectKey == dossier.Repository.Key && item.Type == ObjectType.MODULE_ARCHIVE_REPOSITORY && item.UserKey == moduleAccess.UserKey) : userAccesses.FirstOrDefault(item => item.Type == ObjectType.MODULE_ARCHIVE_REPOSITORY && item.UserKey == moduleAccess.UserKey);
            if (parentAccess == null)
            {
                parentAccess = userAccesses.FirstOrDefault(item => item.Type == ObjectType.MODULE_ARCHIVE_REPOSITORY && item.UserKey == moduleAccess.UserKey);
            }

            switch (privilege)
            {
                case Entity.Privilege.PARENT_INHERIT:
                    if (userAccess != null)
                    {
                        // Module flags come from the user's own stored module entry when there is
                        // one; otherwise they come from the parent repository or connection.
                        result = ConvertToModulePrivilege(userAccess, Entity.Privilege.PARENT_INHERIT);
                    }
                    else if (parentAccess != null)
                    {
                        if (parentAccess.Type == ObjectType.MODULE_ARCHIVE_REPOSITORY)
                        {
                            result = GetModulePrivilegeForRepositoryLevel(userAccesses, parentAccess, isCombined);
                        }
                        else
                        {
                            result = GetModulePrivilegeForConnectionLevel(userAccesses, parentAccess, isCombined);
                        }
                    }
                    else
                    {
                        result = new ModulePrivilege()
                        {
                            Privilege = Entity.Privilege.NO_ACCESS
                        };
                    }

                    break;
                // A node-level denial denies every module, whatever is stored at the module level.
                case Entity.Privilege.NO_ACCESS:
                    return new ModulePrivilege()
                    {
                        Privilege = Entity.Privilege.NO_ACCESS
                    };
                case Entity.Privilege.FULL_ACCESS:
                    if (userAccess != null)
                    {
                        result = ConvertToModulePrivilege(userAccess, Entity.Privilege.FULL_ACCESS);
                    }
                    else if (parentAccess != null)
                    {
                        if (parentAccess.Type == ObjectType.MODULE_ARCHIVE_REPOSITORY)
                        {
                            result = GetModulePrivilegeForRepositoryLevel(userAccesses, parentAccess, isCombined);
                        }
                        else
                        {
                            result = GetModulePrivilegeForConnectionLevel(userAccesses, parentAccess, isCombined);
                        }
                    }
                    else
                    {
                        // Full node access with no module entry and no parent module entry grants
                        // all five modules.
                        result = new ModulePrivilege()
                        {
                            Privilege = Entity.Privilege.FULL_ACCESS,
                            M1 = true,
                            M2 = true,
                            M3 = true,
                            M4 = true,
                            M5 = true
                        };
                    }

                    break;
            }

            // When combining, each group's module privilege is resolved and merged with this one.
            // Any module granted by any of them is granted.
            if (isCombined)
            {
                var itemModulePrivileges = GetAllModulePrivileges(userAccesses, moduleAccess, null);
                itemModulePrivileges.Add(result);
                result = LoadModuleAccessPrivileges(itemModulePrivileges);
            }
            else if (userAccess == null)
            {
                // With no stored module entry of its own the key is -1, so a later save treats it
                // as new and a revoke has nothing to delete.
                result.key = -1;
            }

            return result;
        }

        /// <summary>
        /// Gets the dossier module privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns><see cref="ModulePrivilege" /></returns>
        private ModulePrivilege GetDossierModulePrivilege(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier, bool isCombined)
        {
            ModulePrivilege result = new ModulePrivilege() { Privilege = Entity.Privilege.NO_ACCESS };
            ObjectAccess userAccess = userAccesses.Where(access => access.Type == moduleAccess.Type && access.ObjectKey == moduleAccess.ObjectKey && access.UserKey == moduleAccess.UserKey).FirstOrDefault();

            // Non-eCTD dossiers and a missing dossier keep NO_ACCESS, apart from any group grants
            // merged below.
            if (dossier != null && !dossier.DossierType.Equals("Non-eCTD", StringComparison.CurrentCultureIgnoreCase))
            {
                List<ObjectAccess> itemObjectAccess = GetObjectAccessesWithoutCombiningModulePrivilege(userAccesses, moduleAccess, dossier);
                long userPrivileges = LoadViewerAccessPrivileges(itemObjectAccess);
                Entity.Privilege privilege = GetViewerAccessPrivilege(userPrivileges, isCombined);
                long repositoryKey = dossier.Repository == null ? 0 : dossier.Repository.Key;
                long connectionKey = dossier.Connection == null ? 0 : dossier.Connection.Key;
                string typeName = dossier.DossierType;
                if (typeName.Length > 0)
                {
                    if (repositoryKey > 0)
                    {
                        var objectAccess = new ObjectAccess()
                        {
                            ObjectKey = DossierType.GetCombinedKeyFromName(typeName, repositoryKey),
                            TypeCode = (long)ObjectType.MODULE_DOSSIER_TYPE,
                            UserKey = moduleAccess.UserKey,
                            ProductKey = 6
                        };
                        // A NO_ACCESS node privilege matches no case and leaves result at
                        // NO_ACCESS.
                        switch (privilege)
                        {
                            case Entity.Privilege.PARENT_INHERIT:
                                result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.PARENT_INHERIT) : GetDossierTypeModulePrivilege(userAccesses, objectAccess, dossier, isCombined);
                                break;
                            case Entity.Privilege.FULL_ACCESS:
                                result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.FULL_ACCESS) : GetDossierTypeModulePrivilege(userAccesses, objectAccess, dossier, isCombined);
                                break;
                        }
                    }
                    else if (connectionKey > 0)
                    {
                        var objectAccess = new ObjectAccess()
                        {
                            Key = connectionKey,
                            ObjectKey = connectionKey,
                            TypeCode = (long)ObjectType.MODULE_CONNECTION,
                            UserKey = moduleAccess.UserKey,
                            ProductKey = 6
                        };
                        switch (privilege)
                        {
                            case Entity.Privilege.PARENT_INHERIT:
                                result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.PARENT_INHERIT) : GetModulePrivilegeForConnectionLevel(userAccesses, objectAccess, isCombined);
                                break;
                            case Entity.Privilege.FULL_ACCESS:
                                result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.FULL_ACCESS) : GetModulePrivilegeForConnectionLevel(userAccesses, objectAccess, isCombined);
                                break;
                        }
                    }
                }
            }

            if (isCombined)
            {
                var itemModulePrivileges = GetAllModulePrivileges(userAccesses, moduleAccess, dossier);
                itemModulePrivileges.Add(result);
                result = LoadModuleAccessPrivileges(itemModulePrivileges);
            }
            else if (userAccess == null)
            {
                result.key = -1;
            }

            return result;
        }

        /// <summary>
        /// Gets the module privilege for connection level.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns><see cref="ModulePrivilege" /></returns>
        private ModulePrivilege GetModulePrivilegeForConnectionLevel(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, bool isCombined)
        {
            var result = new ModulePrivilege() { key = -1, Privilege = Entity.Privilege.PARENT_INHERIT };
            var targetAccess = new List<ObjectAccess>();

            if (isCombined)
            {
                targetAccess.AddRange(GetConnectionPrivilege(userAccesses, moduleAccess.ObjectKey, moduleAccess.UserKey, isCombined));
            }
            else
            {
                // Without combining, only the user's own connection entry counts, falling back to
                // the user's all-repositories entry.
                var uncombinedObject = GetEctdConnectionPrivilegeUncombined(userAccesses, moduleAccess.ObjectKey, moduleAccess.UserKey);
                if (uncombinedObject != null)
                {
                    targetAccess.Add(uncombinedObject);
                }
            }

            var userAccess = userAccesses.Where(access => access.Type == moduleAccess.Type && access.ObjectKey == moduleAccess.ObjectKey && access.UserKey == moduleAccess.UserKey).FirstOrDefault();
            // With no module entry of its own, the user's module entry for all repositories stands
            // in, unless this already is the all-repositories node.
            if (userAccess == null && moduleAccess.ObjectKey != ArchiveRepository.ALL.Key)
            {
                var inheritNode = new ObjectAccess()
                {
                    Key = ArchiveRepository.ALL.Key,
                    ObjectKey = ArchiveRepository.ALL.Key,
                    ProductKey = 6,
                    UserKey = moduleAccess.UserKey,
                    TypeCode = (long)ObjectType.MODULE_ARCHIVE_REPOSITORY
                };
                userAccess = userAccesses.Where(access => access.Type == inheritNode.Type && access.ObjectKey == inheritNode.ObjectKey && access.UserKey == inheritNode.UserKey).FirstOrDefault();
            }

            // A null userAccess may be added here; LoadViewerAccessPrivileges skips nulls.
            targetAccess.Add(userAccess);
            var privilege = LoadViewerAccessPrivileges(targetAccess);

            switch (GetViewerAccessPrivilege(privilege, isCombined))
            {
                case Entity.Privilege.PARENT_INHERIT:
                    // Inherit with no module entry at any level resolves to no access.
                    result = userAccess == null ? new ModulePrivilege() { Privilege = Entity.Privilege.NO_ACCESS } : ConvertToModulePrivilege(userAccess, Entity.Privilege.PARENT_INHERIT);
                    break;
                case Entity.Privilege.NO_ACCESS:
                    return new ModulePrivilege()
                    {
                        Privilege = Entity.Privilege.NO_ACCESS
                    };
                case Entity.Privilege.FULL_ACCESS:
                    // Full node access with no module entry anywhere grants all five modules.
                    result = userAccess == null ? new ModulePrivilege() { Privilege = Entity.Privilege.FULL_ACCESS, M1 = true, M2 = true, M3 = true, M4 = true, M5 = true } : ConvertToModulePrivilege(userAccess, Entity.Privilege.FULL_ACCESS);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the module privilege for repository level.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns><see cref="ModulePrivilege" /></returns>
        private ModulePrivilege GetModulePrivilegeForRepositoryLevel(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, bool isCombined)
        {
            var result = new ModulePrivilege() { key = -1, Privilege = Entity.Privilege.PARENT_INHERIT };
            var targetAccess = new List<ObjectAccess>();

            if (isCombined)
            {
                targetAccess.AddRange(GetRepositoryPrivilege(userAccesses, moduleAccess.ObjectKey, moduleAccess.UserKey, isCombined));
            }
            else
            {
                var uncombinedObject = GetRepositoryPrivilegeUncombined(userAccesses, moduleAccess.ObjectKey, moduleAccess.UserKey);
                if (uncombinedObject != null)
                {
                    targetAccess.Add(uncombinedObject);
                }
            }

            // The module entry is matched on ObjectKey, with the same all-repositories fallback as
            // at connection level.
            var userAccess = userAccesses.Where(access => access.Type == moduleAccess.Type && access.ObjectKey == moduleAccess.ObjectKey && access.UserKey == moduleAccess.UserKey).FirstOrDefault();
            if (userAccess == null && moduleAccess.ObjectKey != ArchiveRepository.ALL.Key)
            {
                var inheritNode = new ObjectAccess()
                {
                    Key = ArchiveRepository.ALL.Key,
                    ObjectKey = ArchiveRepository.ALL.Key,
                    ProductKey = 6,
                    UserKey = moduleAccess.UserKey,
                    TypeCode = (long)ObjectType.MODULE_ARCHIVE_REPOSITORY
                };
                userAccess = userAccesses.Where(access => access.Type == inheritNode.Type && access.ObjectKey == inheritNode.ObjectKey && access.UserKey == inheritNode.UserKey).FirstOrDefault();
            }

            targetAccess.Add(userAccess);
            var privileges = LoadViewerAccessPrivileges(targetAccess);

            switch (GetViewerAccessPrivilege(privileges, isCombined))
            {
                case Entity.Privilege.PARENT_INHERIT:
                    result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.PARENT_INHERIT) : new ModulePrivilege() { Privilege = Entity.Privilege.NO_ACCESS };
                    break;
                case Entity.Privilege.NO_ACCESS:
                    return new ModulePrivilege()
                    {
                        Privilege = Entity.Privilege.NO_ACCESS
                    };
                case Entity.Privilege.FULL_ACCESS:
                    result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.FULL_ACCESS) : new ModulePrivilege() { Privilege = Entity.Privilege.FULL_ACCESS, M1 = true, M2 = true, M3 = true, M4 = true, M5 = true, };
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets all module privileges.
        /// </summary>
        /// <param name="targetAccess">The target access.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <returns>List of ModulePrivilege</returns>
        private List<ModulePrivilege> GetAllModulePrivileges(List<ObjectAccess> targetAccess, ObjectAccess moduleAccess, Dossier dossier = null)
        {
            var privileges = new List<ModulePrivilege>();

            // The group keys are every UserKey in the list that differs from the module access's
            // current UserKey.
            foreach (var groupKey in GetListGroupKeys(targetAccess, moduleAccess.UserKey))
            {
                // Each group is resolved on a copy, so the caller's moduleAccess keeps its user.
                var groupAccess = new ObjectAccess() { Key = moduleAccess.Key, ObjectKey = moduleAccess.ObjectKey, TypeCode = moduleAccess.TypeCode, UserKey = groupKey, ProductKey = moduleAccess.ProductKey, Privilege = moduleAccess.Privilege };
                // GetModulePrivilege is called with its default isCombined of false, so each group
                // is resolved on its own entries and parent inheritance without recursing into
                // further groups.
                privileges.Add(GetModulePrivilege(targetAccess, groupAccess, dossier));
            }

            return privileges;
        }

        /// <summary>
        /// Loads the module access privileges.
        /// </summary>
        /// <param name="modulePrivileges">The module privileges.</param>
        /// <returns>ModulePrivilege</returns>
        private ModulePrivilege LoadModuleAccessPrivileges(List<ModulePrivilege> modulePrivileges)
        {
            // The starting key of -1 stays on the merged result, so a combined module privilege
            // never carries the key of a stored entry.
            var modulePrivilege = new ModulePrivilege() { key = -1, Privilege = Entity.Privilege.NO_ACCESS };

            if (modulePrivileges != null || modulePrivileges.Count > 0)
            {
                Privileges combineM1 = null;
                Privileges combineM2 = null;
                Privileges combineM3 = null;
                Privileges combineM4 = null;
                Privileges combineM5 = null;
                foreach (var item in modulePrivileges)
                {
                    combineM1 = CombinedModulePrivileges(combineM1, item.M1);
                    combineM2 = CombinedModulePrivileges(combineM2, item.M2);
                    combineM3 = CombinedModulePrivileges(combineM3, item.M3);
                    combineM4 = CombinedModulePrivileges(combineM4, item.M4);
                    combineM5 = CombinedModulePrivileges(combineM5, item.M5);
                }

                // Each module flag is set from the union of all inputs, so one group granting a
                // module is enough for the merged result to grant it. Privilege is set to
                // FULL_ACCESS whenever the loop runs, even if every module flag ends up false.
                modulePrivilege.Privilege = Entity.Privilege.FULL_ACCESS;
                modulePrivilege.M1 = SetPrivilegeForModule(combineM1);
                modulePrivilege.M2 = SetPrivilegeForModule(combineM2);
                modulePrivilege.M3 = SetPrivilegeForModule(combineM3);
                modulePrivilege.M4 = SetPrivilegeForModule(combineM4);
                modulePrivilege.M5 = SetPrivilegeForModule(combineM5);
            }

            return modulePrivilege;
        }

        /// <summary>
        /// Combineds the privileges.
        /// </summary>
        /// <param name="privilegeCombined">The privilege combined.</param>
        /// <param name="isRead">if set to <c>true</c> [is read].</param>
        /// <returns>Privileges</returns>
        private Privileges CombinedModulePrivileges(Privileges privilegeCombined, bool isRead)
        {
            // A module flag is turned into a viewer privilege with NODE_INFO and NODE_ACCESS set,
            // so the viewer combine rules can OR module flags. A false flag still adds an empty
            // privilege, so the accumulator is never null after the first item.
            var privilege = new Privileges(typeof(ViewerAccessPrivilege));
            if (isRead)
            {
                privilege.SetPrivilege(ViewerAccessPrivilege.NODE_INFO, true);
                privilege.SetPrivilege(ViewerAccessPrivilege.NODE_ACCESS, true);
            }

            return CombinePrivileges(privilegeCombined, privilege);
        }

        /// <summary>
        /// Sets the privilege for the module.
        /// </summary>
        /// <param name="privilege">The privilege.</param>
        /// <returns>True or False</returns>
        private bool SetPrivilegeForModule(Privileges privilege)
        {
            // A null accumulator maps to -1, which in combined mode reads as NO_ACCESS, so the
            // module flag becomes false.
            long result = privilege == null ? -1 : privilege.GetPrivilegeFlag(typeof(ViewerAccessPrivilege));

            return GetViewerAccessPrivilege(result, true) == Entity.Privilege.FULL_ACCESS;
        }

        /// <summary>
        /// Combines the privileges.
        /// </summary>
        /// <param name="priv1">The priv1.</param>
        /// <param name="priv2">The priv2.</param>
        /// <returns>Privileges</returns>
        private Privileges CombinePrivileges(Privileges priv1, Privileges priv2)
        {
            // priv1 may be null on the first call. In that case priv2's flag is loaded as the
            // starting value instead of being combined.
            Privileges privilege = priv1;
            var combinedPrivilege = priv2.GetPrivilegeFlag(typeof(ViewerAccessPrivilege));

            if (privilege == null)
            {
                privilege = PrivilegeHelper.LoadPrivileges(typeof(ViewerAccessPrivilege), combinedPrivilege);
            }
            else
            {
                privilege = PrivilegeHelper.CombinePrivilege(typeof(ViewerAccessPrivilege), privilege, PrivilegeHelper.LoadPrivileges(typeof(ViewerAccessPrivilege), combinedPrivilege));
            }

            return privilege;
        }

        /// <summary>
        /// Gets the submission module privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns><see cref="ModulePrivilege" /></returns>
        private ModulePrivilege GetSubmissionModulePrivilege(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier, bool isCombined)
        {
            ModulePrivilege result = new ModulePrivilege() { Privilege = Entity.Privilege.NO_ACCESS };
            // The submission's own module entry, if present, supplies the flags; otherwise they
            // come from the dossier's module privilege.
            ObjectAccess userAccess = userAccesses.Where(access => access.Type == moduleAccess.Type && access.ObjectKey == moduleAccess.ObjectKey && access.UserKey == moduleAccess.UserKey).FirstOrDefault();

            if (dossier != null && !dossier.DossierType.Equals("Non-eCTD", StringComparison.CurrentCultureIgnoreCase))
            {
                // The node-level check walks submission, then dossier, then dossier type or
                // connection, then repository, and finally all repositories. The first entry found
                // decides.
                List<ObjectAccess> itemObjectAccess = GetObjectAccessesWithoutCombiningModulePrivilege(userAccesses, moduleAccess, dossier);
                long userPrivileges = LoadViewerAccessPrivileges(itemObjectAccess);
                Entity.Privilege privilege = GetViewerAccessPrivilege(userPrivileges, isCombined);
                var dossierAccess = new ObjectAccess()
                {
                    TypeCode = (long)ObjectType.MODULE_DOSSIER,
                    ObjectKey = dossier.DossierKey,
                    ProductKey = 6,
                    UserKey = moduleAccess.UserKey
                };
                switch (privilege)
                {
                    case Entity.Privilege.PARENT_INHERIT:
                        result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.PARENT_INHERIT) : GetDossierModulePrivilege(userAccesses, dossierAccess, dossier, isCombined);
                        break;
                    case Entity.Privilege.FULL_ACCESS:
                        result = userAccess != null ? ConvertToModulePrivilege(userAccess, Entity.Privilege.FULL_ACCESS) : GetDossierModulePrivilege(userAccesses, dossierAccess, dossier, isCombined);
                        break;
                }
            }

            if (isCombined)
            {
                var itemModulePrivileges = GetAllModulePrivileges(userAccesses, moduleAccess, dossier);
                itemModulePrivileges.Add(result);
                result = LoadModuleAccessPrivileges(itemModulePrivileges);
            }

            // Unlike the dossier and dossier type variants, the key is set to -1 here even after a
            // combine whenever the user has no stored module entry.
            if (userAccess == null)
            {
                result.key = -1;
            }

            return result;
        }

        /// <summary>
        /// Gets the object accesses without combining module privilege.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <returns>List of ObjectAccess</returns>
        private List<ObjectAccess> GetObjectAccessesWithoutCombiningModulePrivilege(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier)
        {
            var itemObjectAccess = new List<ObjectAccess>();
            var addedAccess = GetModulePrivilegeUncombined(userAccesses, moduleAccess, dossier);
            if (addedAccess != null)
            {
                itemObjectAccess.Add(addedAccess);
            }

            return itemObjectAccess;
        }

        /// <summary>
        /// Convert ModulePrivilege to privilege number
        /// </summary>
        /// <param name="modulePrivilege">The module privilege.</param>
        /// <returns>long</returns>
        public long ConvertModulePrivilege(ModulePrivilege modulePrivilege)
        {
            // M1 to M5 map to MODULE_ACCESS_1 to MODULE_ACCESS_5. The packed flag is what
            // SaveViewerGrantedAccessForModuleLevel stores.
            var privileges = new Privileges(typeof(ModuleAccessPrivilege));
            privileges.SetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_1, modulePrivilege.M1);
            privileges.SetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_2, modulePrivilege.M2);
            privileges.SetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_3, modulePrivilege.M3);
            privileges.SetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_4, modulePrivilege.M4);
            privileges.SetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_5, modulePrivilege.M5);

            return privileges.GetPrivilegeFlag(typeof(ModuleAccessPrivilege));
        }

        /// <summary>
        /// Gets the viewer access privilege.
        /// </summary>
        /// <param name="priv">The priv.</param>
        /// <param name="isCombined">if set to <c>true</c> [is combined].</param>
        /// <returns> Output </returns>
        private Entity.Privilege GetViewerAccessPrivilege(long priv, bool isCombined)
        {
            // A negative flag means no entry was found. When not combining it reads as "inherit
            // from the parent"; when combining it reads as a denial, because the parents were
            // already folded into the flag.
            if (priv >= 0)
            {
                var userPrivilege = PrivilegeHelper.LoadPrivileges(typeof(ViewerAccessPrivilege), priv);
                if (userPrivilege.GetPrivilege(ViewerAccessPrivilege.NODE_INFO))
                {
                    // Any set NODE_INFO bit counts as full access. A non-negative flag without
                    // NODE_INFO falls through to NO_ACCESS whatever isCombined is.
                    return Entity.Privilege.FULL_ACCESS;
                }
            }
            else if (!isCombined)
            {
                return Entity.Privilege.PARENT_INHERIT;
            }
            else
            {
                return Entity.Privilege.NO_ACCESS;
            }

            return Entity.Privilege.NO_ACCESS;
        }

        /// <summary>
        /// Convert privilege number to ModulePrivilege
        /// </summary>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="status">The <see cref="Entity.Privilege"/> status.</param>
        /// <returns><see cref="ModulePrivilege"/></returns>
        private ModulePrivilege ConvertToModulePrivilege(ObjectAccess moduleAccess, Entity.Privilege status)
        {
            var result = new ModulePrivilege() { Privilege = status };
            if (moduleAccess != null)
            {
                // The stored privilege is read as module bits. The entry's Key is copied so a
                // later save or revoke targets that row.
                var privileges = PrivilegeHelper.LoadPrivileges(typeof(ModuleAccessPrivilege), moduleAccess.Privilege);
                if (privileges != null)
                {
                    result.M1 = privileges.GetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_1);
                    result.M2 = privileges.GetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_2);
                    result.M3 = privileges.GetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_3);
                    result.M4 = privileges.GetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_4);
                    result.M5 = privileges.GetPrivilege(ModuleAccessPrivilege.MODULE_ACCESS_5);
                }

                result.key = moduleAccess.Key;
            }

            return result;
        }

        /// <summary>
        /// Gets the module privilege uncombined.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="moduleAccess">The module access.</param>
        /// <param name="dossier">The dossier.</param>
        /// <returns><see cref="ObjectAccess" /></returns>
        private ObjectAccess GetModulePrivilegeUncombined(List<ObjectAccess> userAccesses, ObjectAccess moduleAccess, Dossier dossier)
        {
            ObjectAccess result = null;

            switch (moduleAccess.Type)
            {
                case ObjectType.MODULE_SUBMISSION:
                    // Submission and dossier lookups need the dossier to walk up; without one,
                    // null is returned, which later reads as inherit or no access.
                    result = dossier != null ? GetSubmissionPrivilegeUncombined(userAccesses, dossier, moduleAccess.ObjectKey, moduleAccess.UserKey) : result;
                    break;
                case ObjectType.MODULE_DOSSIER:
                    result = dossier != null ? GetDossierPrivilegeUncombined(userAccesses, dossier, moduleAccess.UserKey) : result;
                    break;
                case ObjectType.MODULE_DOSSIER_TYPE:
                    result = GetDossierTypePrivilegeUncombined(userAccesses, moduleAccess.ObjectKey, moduleAccess.UserKey);
                    break;
                // Other module types have no node-level chain, so null is returned.
                default:
                    return null;
            }

            return result;
        }

        /// <summary>
        /// Gets the submission privilege uncombined.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="submissionKey">The submission key.</param>
        /// <param name="userGroupKey">The user group key.</param>
        /// <returns>ObjectAccess</returns>
        private ObjectAccess GetSubmissionPrivilegeUncombined(List<ObjectAccess> userAccesses, Dossier dossier, long submissionKey, long userGroupKey)
        {
            // This is the first step of the uncombined chain: the user's or group's own submission
            // entry.
            var result = userAccesses.Where(access => access.Type == ObjectType.SUBMISSION && access.ObjectKey == submissionKey && access.UserKey == userGroupKey).FirstOrDefault();
            if (result == null)
            {
                result = GetDossierPrivilegeUncombined(userAccesses, dossier, userGroupKey);
            }

            return result;
        }

        /// <summary>
        /// Gets the dossier privilege uncombined.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="dossier">The dossier.</param>
        /// <param name="userGroupKey">The user group key.</param>
        /// <returns>ObjectAccess</returns>
        private ObjectAccess GetDossierPrivilegeUncombined(List<ObjectAccess> userAccesses, Dossier dossier, long userGroupKey)
        {
            // A dossier without a direct entry inherits from its dossier type when it has a
            // repository, otherwise from its connection. With neither, null is returned.
            var result = userAccesses.Where(access => access.Type == ObjectType.DOSSIER && access.ObjectKey == dossier.DossierKey && access.UserKey == userGroupKey).FirstOrDefault();

            if (result == null)
            {
                if (dossier.Repository != null)
                {
                    var key = DossierType.GetCombinedKeyFromName(dossier.DossierType, dossier.Repository.Key);
                    result = GetDossierTypePrivilegeUncombined(userAccesses, key, userGroupKey);
                }
                else
                {
                    if (dossier.Connection != null)
                    {
                        result = GetEctdConnectionPrivilegeUncombined(userAccesses, dossier.Connection.Key, userGroupKey);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the ectd connection privilege uncombined.
        /// </summary>
        /// <param name="userAccessesParam">The user accesses.</param>
        /// <param name="conKey">The con key.</param>
        /// <param name="userGroupKey">The user group key.</param>
        /// <returns>ObjectAccess</returns>
        private ObjectAccess GetEctdConnectionPrivilegeUncombined(List<ObjectAccess> userAccessesParam, long conKey, long userGroupKey)
        {
            ObjectAccess itemResult = null;

            // A connection key of 0 or less yields null without searching.
            if (conKey > 0)
            {
                itemResult = userAccessesParam.Where(access => access.Type == ObjectType.CONNECTION && access.ObjectKey == conKey && access.UserKey == userGroupKey).FirstOrDefault();
                if (itemResult == null)
                {
                    // With no entry for this connection, the all-repositories grant stands in.
                    itemResult = userAccessesParam.Where(access => access.Type == ObjectType.ARCHIVE_REPOSITORY && access.ObjectKey == ArchiveRepository.ALL.Key && access.UserKey == userGroupKey).FirstOrDefault();
                }
            }

            return itemResult;
        }

        /// <summary>
        /// Gets the repository privilege uncombined.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="repositoryKey">The repository key.</param>
        /// <param name="userGroupKey">The user group key.</param>
        /// <returns><see cref="ObjectAccess" /></returns>
        private ObjectAccess GetRepositoryPrivilegeUncombined(List<ObjectAccess> userAccesses, long repositoryKey, long userGroupKey)
        {
            // A direct repository entry is preferred over the all-repositories grant.
            ObjectAccess itemResult = userAccesses.Where(access => access.Type == ObjectType.ARCHIVE_REPOSITORY && access.ObjectKey == repositoryKey && access.UserKey == userGroupKey).FirstOrDefault();

            if (itemResult == null)
            {
                itemResult = userAccesses.Where(access => access.Type == ObjectType.ARCHIVE_REPOSITORY && access.ObjectKey == ArchiveRepository.ALL.Key && access.UserKey == userGroupKey).FirstOrDefault();
            }

            return itemResult;
        }

        /// <summary>
        /// Gets the dossier type privilege uncombined.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="dossierTypeKey">The dossier type key.</param>
        /// <param name="userGroupKey">The user group key.</param>
        /// <returns>ObjectAccess</returns>
        private ObjectAccess GetDossierTypePrivilegeUncombined(List<ObjectAccess> userAccesses, long dossierTypeKey, long userGroupKey)
        {
            ObjectAccess result = null;

            // A type key of 0 or less yields null, ending the chain.
            if (dossierTypeKey > 0)
            {
                // Both ordinary and eCTD dossier type entries match the same key.
                result = userAccesses.Where(access => (access.Type == ObjectType.DOSSIER_TYPE || access.Type == ObjectType.ECTD_DOSSIER_TYPE) && (access.ObjectKey == dossierTypeKey && access.UserKey == userGroupKey)).FirstOrDefault();
                if (result == null)
                {
                    // The repository key is derived from the combined type key so the chain can
                    // continue upward.
                    var repositoryKey = DossierType.GetRepositoryKey(dossierTypeKey);
                    result = GetRepositoryPrivilegeUncombined(userAccesses, repositoryKey, userGroupKey);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the module privilege for repository.
        /// </summary>
        /// <param name="userAccesses">The user accesses.</param>
        /// <param name="repositoryKey">The repository key.</param>
        /// <param name="userGroupKey">The user group key.</param>
        /// <returns><see cref="ModulePrivilege"/></returns>
        private ModulePrivilege GetModulePrivilegeForRepository(List<ObjectAccess> userAccesses, long repositoryKey, long userGroupKey)
        {
            // The given key is used as a dossier type key; when no type entry matches, the chain
            // goes on to the derived repository and then to all repositories.
            var objectAccess = GetDossierTypePrivilegeUncombined(userAccesses, repositoryKey, userGroupKey);
            if (objectAccess != null)
            {
                var privileges = LoadViewerAccessPrivileges(new List<ObjectAccess>() { objectAccess });

                // Resolved without combining, so a missing flag reads as inherit rather than as a
                // denial.
                switch (GetViewerAccessPrivilege(privileges, false))
                {
                    case Entity.Privilege.NO_ACCESS:
                        return new ModulePrivilege()
                        {
                            Privilege = Entity.Privilege.NO_ACCESS
                        };
                    case Entity.Privilege.FULL_ACCESS:
                        return new ModulePrivilege()
                        {
                            M1 = true,
                            M2 = true,
                            M3 = true,
                            M4 = true,
                            M5 = true,
                            Privilege = Entity.Privilege.FULL_ACCESS
                        };
                    case Entity.Privilege.PARENT_INHERIT:
                        return new ModulePrivilege()
                        {
                            Privilege = Entity.Privilege.PARENT_INHERIT
                        };
                }
            }

            // No entry anywhere in the chain means no module access.
            return new ModulePrivilege()
            {
                Privilege = Entity.Privilege.NO_ACCESS
            };
        }

        /// <summary>
        /// Determines whether [is support module level privilege] [the specified access].
        /// </summary>
        /// <param name="type">Type of the object.</param>
        /// <returns>True or False</returns>
        public bool IsSupportModuleLevelPrivilege(ObjectType type)
        {
            // These are the node and module types whose grants carry per-module read rights;
            // repositories and connections are not among them.
            switch (type)
            {
                case ObjectType.DOSSIER_TYPE:
                case ObjectType.DOSSIER:
                case ObjectType.SUBMISSION:
                case ObjectType.MODULE_DOSSIER_TYPE:
                case ObjectType.MODULE_DOSSIER:
                case ObjectType.MODULE_SUBMISSION:
                case ObjectType.ECTD_DOSSIER_TYPE:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
