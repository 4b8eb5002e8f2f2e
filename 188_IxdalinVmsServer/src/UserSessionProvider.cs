/*
 * Keeps an in-memory table of session contexts, each a Hashtable keyed by security context, with
 * every change made under one lock. OpenSession builds a context from authentication data. The
 * LOCAL key reuses a single shared table that is cleared on each open, and any other key gets a
 * fresh table. It then fills in the login name, group, permission group, admin flag and user
 * profile id. These come from the admin user and the first admin group for local authentication,
 * from a found or newly created profile for LDAP logins, and from the enterprise group or the user
 * object otherwise. Other callers list, read or remove contexts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObjectRepository;
using ObjectRepository.Types;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.UserManagement;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Server
{
    internal class UserSessionProvider
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(UserSessionProvider));
        private readonly ObjectBroker currentBroker;
        /// <summary>
        /// Reused for every LOCAL open, so earlier LOCAL data is discarded when a new LOCAL session
        /// opens.
        /// </summary>
        private readonly Hashtable localSessionContext = new Hashtable();
        /// <summary>
        /// Maps each security context to its session Hashtable.
        /// </summary>
        private readonly Hashtable sessionContexts = new Hashtable();
        private readonly object synchObject = new object();
        
        public UserSessionProvider(ObjectBroker currentBroker)
        {
            this.currentBroker = currentBroker;
        }

        public ArrayList GetSessionsContexts()
        {
            lock (synchObject)
            {
                // Returns a copied list, so callers can enumerate without holding the lock. The
                // Hashtables inside are the same instances that are stored.
                return new ArrayList(sessionContexts.Values);
            }
        }

        public Hashtable GetSessionContext(string securityContext)
        {
            lock (synchObject)
            {
                // Yields null when no session exists for the context.
                return (Hashtable)sessionContexts[securityContext];
            }
        }

        public void CloseSession(object securityContext)
        {
            lock (synchObject)
            {
                // Unknown contexts are ignored, so closing the same context twice has no further
                // effect.
                if (sessionContexts.Contains(securityContext))
                {
                    logger.InfoFormat("removing session context for SecurityContext({0})", securityContext);
                    sessionContexts.Remove(securityContext);
                }
            }
        }

        private void AddSession(object securityContext, Hashtable sessionContext)
        {
            lock (synchObject)
            {
                logger.InfoFormat("adding session context for SecurityContext({0})", securityContext);
                // Hashtable.Add throws ArgumentException for an existing key, so opening a second
                // session with the same non-LOCAL context throws out of OpenSession.
                sessionContexts.Add(securityContext, sessionContext);
            }
        }

        public bool OpenSession(string securityContext, Hashtable authContext)
        {
            Hashtable sessionContext;
            // LOCAL is registered only once. Its table is then cleared and refilled, so the stored
            // entry always refers to the current local data.
            if (securityContext == "LOCAL")
            {
                sessionContext = localSessionContext;
                if (!sessionContexts.ContainsKey("LOCAL"))
                {
                    AddSession("LOCAL", localSessionContext);
                }
                // Clearing is needed because the Add calls below would throw on keys left from a
                // previous LOCAL open.
                localSessionContext.Clear();
            }
            else
            {
                sessionContext = new Hashtable();
                AddSession(securityContext, sessionContext);
            }

            sessionContext.Add("SecurityContext", securityContext);
            sessionContext.Add("LoginName", authContext["LoginName"]);

            UserGroupBaseDataObject adminDataObject;
            UserDataObject userDataObject;
            // Branches on authContext's own SecurityContext entry, not on the securityContext
            // argument. Local authentication maps the session to the user whose login is admin and
            // to the first admin group.
            if (authContext["SecurityContext"] as string == "LOCAL")
            {
                adminDataObject = currentBroker[typeof(UserGroupAdminDataObject)].GetFirst() as UserGroupDataObject;
                userDataObject = currentBroker[typeof(UserDataObject)].Filter("LoginName", new object[] { "admin" }).GetFirst() as UserDataObject;
                // UserProfileId and UserProfileIdAsGuid hold the same id, once as returned and
                // once cast to Guid.
                sessionContext.Add("UserProfileId", DataObject.GetObjectId(userDataObject.UserProfile));
                sessionContext.Add("UserProfileIdAsGuid", (Guid)DataObject.GetObjectId(userDataObject.UserProfile));
                sessionContext.Add("UserGroupId", DataObject.GetObjectId(adminDataObject));
                // For local authentication, the permission group is the same object as the user
                // group.
                sessionContext.Add("PermissionGroupId", DataObject.GetObjectId(adminDataObject));
                sessionContext.Add("IsAdminGroup", "true");
            }
            else
            {
                // Starts as false. The LDAP and login branches raise it to true when the resolved
                // group is an admin group.
                sessionContext.Add("IsAdminGroup", "false");
                UserGroupBaseDataObject userGroup;
                var groupId = (ObjectId)authContext["UserGroupId"];
                var permissionGroupId = (ObjectId)authContext["PermissionGroupId"];
                sessionContext.Add("PermissionGroupId", permissionGroupId);

                // An LdapGroup entry selects the LDAP path even when LoginName is also present.
                if (authContext.Contains("LdapGroup"))
                {
                    sessionContext.Add("LdapGroup", authContext["LdapGroup"]);
                    sessionContext.Add("UserGroupId", groupId);

                    userGroup = (UserGroupBaseDataObject)currentBroker.GetObjectById(groupId);
                    if (userGroup == null)
                    {
                        // Returns false when the group id resolves to no object.
                        return false;
                    }
                    if (userGroup is UserGroupAdminDataObject)
                    {
                        sessionContext["IsAdminGroup"] = "true";
                    }
                    var loginName = (string)sessionContext["LoginName"];
                    // The profile is looked up by a key derived from the login name, in the latest
                    // repository broker rather than currentBroker.
                    var profileKey = UserProfileDataObject.CreateProfileKeyFromLoginName(loginName);
                    var broker = ObjectRepositoryAccess.Latest;
                    var userProfile = broker[typeof(UserProfileDataObject)].Filter("ProfileKey", new object[] { profileKey }).GetFirst() as UserProfileDataObject;
                    if (userProfile == null)
                    {
                        // A missing profile is created, tied to this group and committed at once,
                        // so later logins find it.
                        userProfile = new UserProfileDataObject();
                        userProfile.ProfileKey = profileKey;
                        userProfile.UserGroupId = userGroup.Id;
                        broker.Add(userProfile);
                        ObjectRepositoryAccess.Commit();
                        logger.InfoFormat("Created new user profile for LDAP user {0}, group {1}", loginName, userGroup.DisplayName);
                    }

                    // A profile without a group gets this group, and no commit follows in this
                    // method.
                    if (userProfile.UserGroupId == Guid.Empty)
                    {
                        userProfile.UserGroupId = userGroup.Id;
                    }

                    // Only UserProfileId is set on this path, not UserProfileIdAsGuid.
                    sessionContext.Add("UserProfileId", DataObject.GetObjectId(userProfile));
                }
                else if (authContext.Contains("LoginName"))
                {
                    userGroup = (UserGroupBaseDataObject)currentBroker.GetObjectById(groupId);
                    // An enterprise group supplies the profile itself. Any other group type takes
                    // the profile of the user found by login name.
                    if (userGroup.UserGroupType == UserGroupType.Enterprise)
                    {
                        sessionContext["UserProfileId"] = DataObject.GetObjectId(userGroup.UserProfile);
                        sessionContext["UserProfileIdAsGuid"] = (Guid)DataObject.GetObjectId(userGroup.UserProfile);
                    }
                    else
                    {
                        userDataObject = (UserDataObject)currentBroker[typeof(UserDataObject)].Filter("LoginName", new object[] { (string)authContext["LoginName"] }).GetFirst();
                        sessionContext["UserProfileId"] = DataObject.GetObjectId(userDataObject.UserProfile);
                        sessionContext["UserProfileIdAsGuid"] = (Guid)DataObject.GetObjectId(userDataObject.UserProfile);
                    }

                    sessionContext["UserGroupId"] = groupId;
                    if (userGroup is UserGroupAdminDataObject)
                    {
                        sessionContext["IsAdminGroup"] = "true";
                    }
                    // A second user name for dual login is copied over when it is supplied.
                    if (authContext.Contains("DualUser2UserName"))
                    {
                        sessionContext["DualUser2UserName"] = authContext["DualUser2UserName"];
                    }
                }
            }
            // Also reached when authContext has neither LdapGroup nor LoginName. In that case only
            // SecurityContext, LoginName, IsAdminGroup and PermissionGroupId are set.
            return true;
        }
    }
}
