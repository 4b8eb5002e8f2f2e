/*
 * Holds the identity of the user logged on at one server, fixed at construction, and a store of
 * values kept for that user while the client runs. The store holds one string-keyed dictionary per
 * value type, made on first request and handed to every later caller asking for that type.
 * Connection state changes leave the profile as it is.
 */
namespace Ixdalin.Vms.Frontend.OpClient.ServerManagement
{
    using System;
    using System.Collections.Generic;
    using Ixdalin.Vms.Frontend.OpClient.Communication;
    using Ixdalin.Vms.Shared.UserService;
    using ObjectRepository.Types;

    /// <summary>
    /// The profile of the user logged on at one server: name, profile and user group, and the values the client
    /// keeps for the user while it runs. Registered at the server proxy as its <see cref="IUserProfile"/> client.
    /// </summary>
    public class OperatorClientUserProfile : IUserProfile, ISingleSiteClient
    {
        private readonly Dictionary<Type, object> profileData = new Dictionary<Type, object>();

        public OperatorClientUserProfile(string userName, Guid profileId, ObjectId userGroupId, bool isLdapUser)
        {
            UserName = userName;
            ProfileId = profileId;
            UserGroupId = userGroupId;
            IsLdapUser = isLdapUser;
        }

        public string UserName { get; }

        public Guid ProfileId { get; }

        public ObjectId UserGroupId { get; }

        public bool IsLdapUser { get; }

        public Type ClientType => typeof(IUserProfile);

        public IUserProfileDataDictionary<Value> ProfileData<Value>()
        {
            lock (profileData)
            {
                object data;
                // The lock covers only finding or making the dictionary, so ProfileData<int>()
                // returns the same instance on every call; reads and writes on that dictionary
                // itself are not locked.
                if (!profileData.TryGetValue(typeof(Value), out data))
                {
                    profileData[typeof(Value)] = data = new DataDictionary<Value>();
                }

                return (IUserProfileDataDictionary<Value>)data;
            }
        }

        public void SetServerConnectionState(ServerConnectionState serverConnectionState)
        {
        }

        private sealed class DataDictionary<Value> : IUserProfileDataDictionary<Value>
        {
            private readonly Dictionary<string, Value> values = new Dictionary<string, Value>();

            public Value this[string key]
            {
                // A key never set reads as the type's default, for example 0 for int or null for
                // string, instead of throwing.
                get { Value value; return values.TryGetValue(key, out value) ? value : default(Value); }
                // Setting a key that is already there overwrites its value.
                set { values[key] = value; }
            }
        }
    }
}
