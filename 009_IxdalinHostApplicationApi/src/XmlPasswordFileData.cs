/*
 * Holds the per-user login records that XmlSerializer reads from the LoginData array of an XML
 * configuration file, and looks up one record by user Guid. Each record pairs a user Guid with an
 * MD5 byte hash and a hash string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// helper class that represents data related to a single user, as part of the login data
    /// </summary>
    public class XmlAuthenticationData
    {
        /// <summary>Unique ID of the user this login data refers to</summary>
        public Guid UserGuid;

        /// <summary>MD5 hash of the user password</summary>
        public byte[] MD5PasswordHash;

        /// <summary>
        /// hash of the user's password as made by the hash engine
        /// </summary>
        public string PasswordHashString;
    }

    /// <summary>
    /// helper class that represents the login data as present in the Xml configuration file
    /// </summary>
    public class XmlPasswordFileData
    {
        /// <summary>serves to search for the authentication data related to one specific user</summary>
        /// <param name="userId">unique Guid that identifies the user</param>
        /// <param name="authenticationData">the authentication data related to the requested user</param>
        /// <returns>true, if authentication data related to that user are present in the configuration file</returns>
        public bool TryFindAuthenticationData(Guid userId, out XmlAuthenticationData authenticationData)
        {
            // List.Find scans in list order and returns the first record whose Guid matches, so
            // with duplicate Guids the earlier entry wins; with no match it yields null, and a
            // null LoginData makes this line throw.
            authenticationData = LoginData.Find(item => item.UserGuid == userId);
            // Success is judged only by whether Find returned a record, so on false the out value
            // is null.
            return authenticationData != null;
        }

        /// <summary>list that is necessary to "read" the related elements from the Xml file</summary>
        [XmlArray("LoginData")]
        public List<XmlAuthenticationData> LoginData = new List<XmlAuthenticationData>();
    }
}
