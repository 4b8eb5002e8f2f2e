/*
 * Represents a user account stored in the object repository. Account fields such as ProfileKey,
 * the password hash and lockout times are kept by the base class indexer, keyed by the MethodInfo
 * of each property accessor. Arbitrary per-user settings go into a Hashtable that maps each key to
 * BinaryFormatter bytes. The whole table is SOAP-serialized into ProfileData on every Write and
 * loaded lazily on the first Read or Write through EnsureDataDeserialized. Id is not the
 * repository id but an MD5 hash of the lowercased login name, falling back to the repository id
 * when no name is known.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Cryptography;
using System.Text;
using Ixdalin.HostApplication.Api;
using Ixdalin.Utilities;
using log4net;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.TypeSystem;
using DataMemberAttribute = ObjectRepository.TypeSystem.DataMemberAttribute;

namespace ObjectRepository.Packages.UserManagement
{
  /// <summary>
  /// A data object that represents a user in a UserGroupTree. Apart from the Guid id which
  /// is inherited from ObjectDataObject a user also has a name. Only the user can access his
  /// profile entry. Therefore he has to supply a profilekey which is some kind of password.
  /// Note that the restrictions for ObjectDataObjects are still valid. 
  /// 
  /// Example:
  /// 
  /// UserProfileDataObject userProfile = new UserProfileDataObject("userName");
  /// SimpleType1 userProfileData = new SimpleType1(42, -300);
  /// 
  /// if (myUserProfile.Write("DataKey", userProfileData)==true) &amp;&amp; (server.UpdateUserProfile("userName", myUser)==true))
  /// 
  /// Later on for example after the user restarted the app
  /// 
  /// UserProfileDataObject readUserProfile = server.GetUserProfile("userName");
  /// if (readUserProfile != null)
  /// {
  ///   SimpleType1 userProfileData = 
  ///                   readUserProfile.Read("DataKey", new SimpleType1(0, 0)) as SimpleType1;
  /// }
  ///
  /// It is recommended that you create a DataObject for your data so that you do not have to 
  /// worry about consistency, versioning etc. The restriction that such an object has be serializable 
  /// can be bypassed using a ProxySurrogate if you do not have the possibility to modify the 
  /// original object.
  /// 
  /// </summary>
  [DataClass(typeof(UserManagementPackage))]
  public class UserProfileDataObject : CoreDataObject
  {
    private readonly ILog logger = LogManager.GetLogger(typeof(UserProfileDataObject));
    // The hashtable which is managed and serialized on the blob containing the real user profile data.
    // It is basically a dictionary where the key is the identifier for the data client wants to store
    // and the value is the data as byte stream.
    private Hashtable mapUserProfileKey2Data = new Hashtable();
    // It stores whether we have loaded the hashtable from the blob.
    private bool deserialized;

    /// <summary>
    /// Cached user id. Guid.Empty means it has not been computed yet, so GetGenuineUserIdentifier
    /// computes it on its next call.
    /// </summary>
    private Guid genuineUserIdentifier = Guid.Empty;
    /// <summary>
    /// Stays empty for objects made with the default constructor; then only ProfileKey can supply
    /// the name used for Id.
    /// </summary>
    private readonly string userName = string.Empty;

    /// <summary>
    /// Keys for the LDAP accounts get stored with a prefix. This is defined below.
    /// The End user of GARTEVO is not aware of this prefix
    /// </summary>
    private const string profileKeyPrefix = "LDAP_";

    /// <summary>
    /// Default constructor.
    /// </summary>
    public UserProfileDataObject()
    {
    }

    /// <summary>
    /// Constructor that sets the user name.
    /// </summary>
    /// <param name="userName">User associated with this profile.</param>
    public UserProfileDataObject(string userName)
    {
      // Null and empty names are both rejected, each with ArgumentNullException.
      if(string.IsNullOrEmpty(userName))
      {
        throw new ArgumentNullException("userName");
      }
      
      this.userName = userName;
      // Because userName is set, this computes the hashed id now and caches it. A ProfileKey
      // assigned later does not change Id for this instance.
      genuineUserIdentifier = GetGenuineUserIdentifier();
    }

    /// <summary>
    /// Exposes the repository id, which the public Id property hides.
    /// </summary>
    internal Guid GetBaseId()
    {
      return base.Id;
    }

    /// <summary>
    /// Gets the unique identifier of a user account.
    /// This is not the id given by the object repository.
    /// In case the Id is null you need to use object repository id.
    /// </summary>
    public Guid Id
    {
      // The id is computed and cached on first use. After that the cached value is returned
      // without looking at ProfileKey or userName again.
      get
      {
        if(genuineUserIdentifier != Guid.Empty)
        {
          return genuineUserIdentifier;
        }

        return GetGenuineUserIdentifier();
      }
    }

    /// <summary>
    /// In case the Id can be determined from profilekey or username
    /// use this one.
    /// If both are empty use the objectrepository Id
    /// </summary>
    /// <returns>Id</returns>
    public Guid GetGenuineUserIdentifier()
    {
      if(genuineUserIdentifier == Guid.Empty)
      {
        // With neither name available, the repository id becomes the cached identifier, so such an
        // object keeps that id even if a name is set later.
        if(string.IsNullOrEmpty(ProfileKey) && string.IsNullOrEmpty(userName))
        {
          genuineUserIdentifier = base.Id;
        }
        else
        {
            // MD5 always yields 16 bytes, exactly what the Guid(byte[]) constructor needs. The
            // input is the lowercased name encoded as UTF-16, so the same login name in any case
            // maps to the same Guid. For example, profile key LDAP_USER1 and user name user1 both
            // hash the text user1.
            var md5 = MD5.Create();
            var unicodeEncoding = new UnicodeEncoding();

            string stringToHash= GetNameForLdap();

            var stringHash = unicodeEncoding.GetBytes(stringToHash);
            
            // We produce a hash for the name. For LDAP Id, we take the first 16 bytes of that hash.
            // Why not all 20: Some DB drivers had trouble with 20 byte GUIDs. UserGroup also produce LDAP users, they only take 16, too.
            var stringHashMd5 = md5.ComputeHash(stringHash);
            genuineUserIdentifier = new Guid(stringHashMd5);
        }
      }

      return genuineUserIdentifier;
    }

    /// <summary>
    /// For Windows domain accounts, User needs to be used for Id generation.
    /// Windows logonNames must not be changed.
    /// GARTEVO logonNames still must not have the prefix.
    /// </summary>
    /// <returns>Name</returns>
    private string GetNameForLdap()
    {
      // A non-empty ProfileKey wins over userName, and its prefix is removed first. For example,
      // ProfileKey LDAP_USER1 gives USER1, which is returned as user1.
      string inputName = GetLoginNameFromProfileKey(ProfileKey);

      if(string.IsNullOrEmpty(inputName))
      {
        inputName = userName;
      }

      return inputName.ToLower();
    }
             
    /// <summary>
    /// Stores data for a specific key.
    /// </summary>
    /// <param name="key">Data identifier</param>
    /// <param name="data">Data to store</param>
    public bool Write(string key, object data)
    {
      // Loads the existing table first; otherwise the rewrite of ProfileData in WriteStream would
      // keep only the new key and drop every stored entry.
      EnsureDataDeserialized();

      using(MemoryStream s = new MemoryStream())
      {
        var bf = new BinaryFormatter();
        bf.AssemblyFormat = FormatterAssemblyStyle.Simple;

        // data is serialized by BinaryFormatter with simple assembly names, so its type must be
        // serializable. The table keeps the resulting bytes, not the object.
        bf.Serialize(s, data);
        s.Seek(0, SeekOrigin.Begin);
        WriteStream(key, s);
        s.Close();
      }
      // Always returns true; failures surface as exceptions instead.
      return true;
    }

    /// <summary>
    /// Reads the data associated with the specified key.
    /// </summary>
    /// <param name="key">Data identifier</param>
    /// <param name="defaultValue">Default value to return, if there is no data available.</param>
    /// <returns>The stored object.</returns>
    public object Read(string key, object defaultValue)
    {
      // Uses a formatter with a default streaming context. The next overload passes the caller's
      // context through StreamingContext.Context for types that need it while deserializing.
      return Read(key, defaultValue, new BinaryFormatter());
    }

    /// <summary>
    /// Reads the data associated with the specified key.
    /// </summary>
    /// <param name="key">Data identifier</param>
    /// <param name="defaultValue">Default value to return, if there is no data available.</param>
    /// <param name="serializationContext">Serialization context</param>
    /// <returns>The stored object.</returns>
    public object Read(string key, object defaultValue, ISerializationContext serializationContext)
    {
      var formatter = new BinaryFormatter();
      formatter.Context = new StreamingContext(StreamingContextStates.All, serializationContext);

      return Read(key, defaultValue, formatter);
    }

    /// <summary>
    /// Returns defaultValue when the key is missing, when its value is not a byte array, when
    /// deserialization fails with a non-critical exception, or when the stored object is null. A
    /// null or empty key instead throws ArgumentOutOfRangeException from CheckParameters.
    /// </summary>
    private object Read(string key, object defaultValue, BinaryFormatter formatter)
    {
      formatter.AssemblyFormat = FormatterAssemblyStyle.Simple;

      EnsureDataDeserialized();

      using(Stream s = ReadStream(key))
      {
        if (s == null)
        {
          return defaultValue;
        }

        object o = null;

        try
        {
          o = formatter.Deserialize(s);
        }
        catch (SerializationException ex)
        {
          logger.Error("Deserialization of " + key + " failed; returning default value", ex);
        }
        catch (Exception ex) when (!ExceptionHandler.IsCritical(ex))
        {
          logger.Error("Deserialization of " + key + " failed; returning default value", ex);
        }

        s.Close();

        return o ?? defaultValue;
      }
    }

    /// <summary>
    /// Gets or sets the profile key of the account.
    /// </summary>
    [DataMemberAttribute]
    public string ProfileKey
    {
      // The base class indexer receives the MethodInfo of the running accessor as its key; all the
      // data members below follow the same pattern.
      get { return (string)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    [DataMemberAttribute]
    internal byte[] ProfileData
    {
      // Holds the SOAP text of the whole settings table. WriteStream is the only code that
      // rewrites it, ResetProfileData clears it, and EnsureDataDeserialized reads it once per
      // load.
      get { return (byte[])this[MethodInfo.GetCurrentMethod()]; }
      private set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    [DataMemberAttribute(IsObsolete = true)]
    public byte[] MD5Hash
    {
      get { return (byte[])this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// A string containing a password hash, which is compared against a hash, which is
    /// created by the Configuration Client for authentication.
    /// </summary>
    [DataMemberAttribute]
    public string PasswordHashString
    {
      // The setter is private, so SetPasswordHashString is the only way to change this value from
      // outside.
      get => (string)this[MethodInfo.GetCurrentMethod()];
      private set => this[MethodInfo.GetCurrentMethod()] = value;
    }

    /// <summary>
    /// Minimum length of a valid password.
    /// </summary>
    [DataMemberAttribute(IsObsolete=true)]
    public short PasswordLength
    {
      get { return (short)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Indicates whether a complex password is required to log on. Then a password has to fulfill
    /// at least 3 of 4 criteria: Lower case, upper case, digit, and special characters are allowed.
    /// Currently there is no GUI interface for this value.
    /// </summary>
    [DataMemberAttribute(IsObsolete = true)]
    internal bool UseComplexPassword
    {
      get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// In case this account is a normal user account this contains the Id of the parent user grup.
    /// In case this account is an LDAP account this contains an hard coded dummy Id to distinguish between user and LDAP accounts.
    /// </summary>
    [DataMemberAttribute]
    public Guid UserGroupId
    {
      get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Indicates if the user account is enabled, e.g. the account can be used for login purposes.
    /// Even if a account is enabled for eternity if at least one UserGroup which the account belongs to
    /// is temporary disabled the account is also temporary disabled.
    /// This however is calculated on the fly when checking for login rights and is not reflected in the serialized
    /// object.
    /// </summary>
    [DataMemberAttribute(IsObsolete=true)]
    internal bool AccountEnabled
    {
      get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the value that defines until what time the account is disabled 
    /// </summary>
    /// <remarks>
    /// Value may be DateTime.MaxValue or DateTime.MinValue. 
    /// Value may not be set to DateTime.Now 
    /// Use <see cref="ResetAccountEnabledState"/> to enable or disable an account.
    /// </remarks>
    [DataMemberAttribute]
    public DateTime AccountDisabledUntilUtcTime
    {
      get { return (DateTime)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// The password of the user is periodically changed. This variables contains the time of the last change.
    /// If set to DateTime.MinValue the user has to change his password at next login.
    /// </summary>
    [DataMemberAttribute]
    public DateTime DateTimeUtcOfLastPasswordChange
    {
      get { return (DateTime)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// The number of wrong passwords entered so far. Each wrong password accumulates the counter.
    /// If it exceeds the configured maximum the account is disabled temporary.
    /// </summary>
    [DataMemberAttribute]
    public short WrongPasswordCounter
    {
      get { return (short)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Determines if the User must change his password at next logon.
    /// </summary>
    [DataMemberAttribute]
    public bool UserMustChangePasswordAtNextLogon
    {
      get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
      set { this[MethodInfo.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Returns true when the whole account is enabled
    /// </summary>
    public bool IsAccountEnabledNow
    {
      get
      {
        // DateTime.MinValue means enabled with no end. Any other value enables the account only
        // once the current UTC time is strictly past it. For example, disabled until 12:00 UTC
        // gives false at 11:59 and true at 12:01. DateTime.MaxValue is never passed, so it
        // disables the account for good.
        DateTime disableTime = AccountDisabledUntilUtcTime;

        if (disableTime == DateTime.MinValue)
        {
          // The account is enabled regardless of the wrong password counter
          // When that is exceeded automatically DateTime gets set to somewhere in the future
          return true;
        }

        return (DateTime.UtcNow > disableTime);
      }
    }

    /// <summary>
    /// This method is used to enable or disbable an account
    /// The method sets the the disabled time accordingly. 
    /// </summary>
    /// <remarks>
    /// Value may be DateTime.MaxValue or DateTime.MinValue. 
    /// Value may not be set to DateTime.Now. 
    /// </remarks>
    /// <param name="enabledState">specifies whether the account should be enabled</param>
    public void ResetAccountEnabledState(bool enabledState)
    {
      // Uses the two sentinel values that IsAccountEnabledNow treats specially: MinValue enables
      // at once, and MaxValue disables with no end.
      AccountDisabledUntilUtcTime = enabledState? DateTime.MinValue : DateTime.MaxValue;
    }

    /// <summary>
    /// Sets the value for the encrypted password hash string.
    /// Method is only used by ExcelImportTool.
    /// </summary>
    /// <param name="passwordHashString">The encrypted password hash which is stored in UserProfileDataObject.PasswordHashString.</param>
    public void SetPasswordHashString(string passwordHashString)
    {
      PasswordHashString = passwordHashString;
    }

    /// <summary>
    /// The flag is set only after Deserialize returns, so a load that throws leaves it false and
    /// the next Read or Write tries again.
    /// </summary>
    private void EnsureDataDeserialized()
    {
      if (!deserialized)
      {
        Deserialize(ProfileData);
        deserialized = true;
      }
    }

    /// <summary>
    /// Discards cached profile data
    /// </summary>
    public void ResetProfileData()
    {
      // After this, the next access finds no blob, so Deserialize leaves the table empty and all
      // stored entries are gone for this object.
      ProfileData = null;
      deserialized = false;
    }

    //
    // Serialization and deserialization functions.
    //

    #region Helper methods
    private Stream ReadStream(string key)
    {
      // Check parameters

      CheckParameters(key);

      // Read stream

      lock(mapUserProfileKey2Data.SyncRoot)
      {
        // A missing key here, and a value that is not a byte array below, both return null, which
        // Read turns into the caller's default value.
        if (!mapUserProfileKey2Data.Contains(key))
        {
          // No stream found
          return null;
        }

        var data = mapUserProfileKey2Data[key];
        if (data is Byte[] b)
        {
          // The stream wraps the stored array itself rather than a copy.
          Stream s = new MemoryStream(b);
          return s;
        }
        return null;
      }
    }

    private void WriteStream(string key, Stream s)
    {
      // Check parameters

      CheckParameters(key, s);

      // CheckParameters runs outside the try, so argument errors keep their own type; only
      // failures while storing or serializing are wrapped in a plain Exception.
      try
      {
        // Write stream

        lock(mapUserProfileKey2Data.SyncRoot)
        {
          // Stores the bytes and then re-serializes the entire table into ProfileData under the
          // same lock, so the blob matches the table after each write.
          mapUserProfileKey2Data[key] = GetBytesFromStream(s);
          ProfileData = Serialize();
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Exception when writing user profile data.", ex);
      }
    }

    // Serialization
    private byte[] Serialize()
    {
      // SOAP-formats the whole Hashtable with simple assembly names. Deserialize expects exactly
      // this format and casts the result back to Hashtable.
      var s = new MemoryStream();

      try
      {
        var soapFormatter = new SoapFormatter();
        soapFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
        soapFormatter.Serialize(s, mapUserProfileKey2Data);

        return s.ToArray();
      }
      catch (Exception ex)
      {
        throw new Exception("Exception when serializing user profile data.", ex);
      }
      finally
      {
        s.Close();
      }
    }

    // Deserialization
    private void Deserialize(byte[] data)
    {
      // Clear hash table.
      mapUserProfileKey2Data.Clear();

      // Convert data to stream
      var s = new MemoryStream();

      try
      {
        // A null blob leaves the table cleared; this is how a new profile, or one reset by
        // ResetProfileData, starts out empty.
        if (data != null)
        {
          s.Write(data, 0, data.Length);
          s.Seek(0, SeekOrigin.Begin);

          // Deserialize stream
          var soapFormatter = new SoapFormatter();
          soapFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
          // Replaces the table object with the deserialized one instead of filling the existing
          // one.
          mapUserProfileKey2Data = (Hashtable)soapFormatter.Deserialize(s);
        }
      }
      catch (Exception ex)
      {
        throw new Exception("Exception when deserializing user profile data.", ex);
      }
      finally
      {
        s.Close();
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Copies from position 0 whatever the stream's current position is, and casts the length to
    /// int.
    /// </summary>
    private byte[] GetBytesFromStream(Stream stream)
    {
      var bytes = new byte[stream.Length];

      stream.Seek(0, SeekOrigin.Begin);
      stream.Read(bytes, 0, (int)stream.Length);

      return bytes;
    }

    private void CheckParameters(string key)
    {
      // Null and empty keys are both rejected, with ArgumentOutOfRangeException rather than
      // ArgumentNullException.
      if (string.IsNullOrEmpty(key))
      {
        throw new ArgumentOutOfRangeException("key", string.Format("Parameter 'key' which is required to access data from the user profile has not been set! The value was: {0}", key));
      }
    }

    private void CheckParameters(string key, Stream s)
    {
      CheckParameters(key);

      if (s == null)
      {
        throw new ArgumentNullException("s", "The stream is invalid - it must not be null");
      }
    }

    #endregion

    /// <summary>
    /// Utility function to create profilekeys from loginnames.
    /// This function is a workaround for LDAP specific problems.
    /// Internally the name is prefixed with a fixed prefix.
    /// This way we can limit the impact.
    /// </summary>
    /// <param name="loginName">Input name</param>
    /// <returns>String with profilekey</returns>
    public static string CreateProfileKeyFromLoginName(string loginName)
    {
      // Uppercases before adding the prefix, so user1 and User1 both become LDAP_USER1.
      return profileKeyPrefix + loginName.ToUpper();
    }

    /// <summary>
    /// Converts the prefixed name to the original name.
    /// Functions puts some constraints onto computer and user accounts.
    /// Used to display normal names in the configuration client
    /// </summary>
    /// <param name="profileKey">Databasevalue</param>
    /// <returns>Returns the originalname</returns>
    public static string GetLoginNameFromProfileKey(string profileKey)
    {
      if(string.IsNullOrEmpty(profileKey))
      {
        return string.Empty;
      }

      // Removes every occurrence of the prefix, not just a leading one. A key without it, such as
      // USER1, comes back unchanged.
      return profileKey.Replace(profileKeyPrefix, string.Empty);
    }
  }
}
