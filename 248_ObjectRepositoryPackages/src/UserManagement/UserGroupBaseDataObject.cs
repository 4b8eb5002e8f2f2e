namespace ObjectRepository.Packages.UserManagement {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Reflection;
  using ObjectRepository.Packages.Core;
  using ObjectRepository.Packages.EventsAndAlarms;
  using ObjectRepository.Packages.Schedules;
  using ObjectRepository.Packages.Trees;
  using ObjectRepository.Packages.Vms;
  using ObjectRepository.TypeSystem;
  using ObjectRepository.TypeSystem.DataAttributes;
  using ObjectRepository.Types;

  /// <summary>
  /// Defines a user group.
  /// </summary>
  [DataClass(typeof (UserManagementPackage))]
  [AuditTrailClass(DomainCategory.Devices, "DeviceType_UserGroup", true)]
  public abstract class UserGroupBaseDataObject : CoreDataUserGroup
  {
    #region Methods
    /// <summary>
    /// See object repository documentation: <see cref="CoreDataUserGroup.Initialize"/>
    /// </summary>
    /// <param name="broker">The broker.</param>
    public virtual void Initialize(ObjectBroker broker)
    {
      // Adds a group-level directive that targets this group itself, alongside the full-access
      // default camera permission set just below.
      var assignDefaultCameraPermissions = new UserGroupDirectiveObject();
      assignDefaultCameraPermissions.Initialize();
      assignDefaultCameraPermissions.Target = this;
      DirectiveObjects.Add(assignDefaultCameraPermissions);

      // New groups start by allowing every camera right. Per-camera exceptions are kept separately
      // in CameraPermissions.
      DefaultCameraPermission = new CameraPermissionDataObject(true);

      var userProfile = new UserProfileDataObject();
      userProfile.ResetAccountEnabledState(true);
      UserProfile = userProfile;
      UserProfile.UseComplexPassword = true;

      MonitorSetup = new MonitorSetupDataObject();
      
      // Every matrix output known to the broker is authorised up front, so new groups can reach
      // all outputs until an output is removed.
      foreach (IMatrixOutput item in broker[typeof(IMatrixOutput)])
      {
        AddAuthorization(item);
      }

      // Groups created here are always local.
      UserGroupType = UserGroupType.Local;

      var configPermissions = new ConfigPermissionsDirectiveObject();
      // Config permissions start from Initialize(false), and the directive targets this group.
      configPermissions.Initialize(false);
      configPermissions.Target = this;
      DirectiveObjects.Add(configPermissions);

      SecuritySettings = new SecuritySettingsDataObject();
      SecuritySettings.Initialize();
      ApplicationPermissions = new ApplicationPermissionsDataObject();
      ApplicationPermissions.Initialize(false, true, false);
    }

    #endregion

    #region Publics -> properties

    /// <summary>
    /// Gets or sets a description.
    /// </summary>
    [DataMember]
    public string Description
    {
      [DebuggerStepThrough]
      get { return (string)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the schedule object that defines the time phase of the logon task.
    /// </summary>
    [DataMember]
    public ScheduleDataObject LogonTaskSchedule
    {
      [DebuggerStepThrough]
      get { return (ScheduleDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the profile object that applies the user default values.
    /// </summary>
    [DataMember]
    public UserProfileDataObject UserProfile
    {
      [DebuggerStepThrough]
      get { return (UserProfileDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the monitor setup.
    /// </summary>
    [DataMember]
    public MonitorSetupDataObject MonitorSetup
    {
      [DebuggerStepThrough]
      get { return (MonitorSetupDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets the authorized object list.
    /// Not managed directly by the data model.
    /// </summary>
    [DataMember(typeof(DataObject), FetchMode = FetchMode.ObjectFetching)]
    [SuppressMessage("Microsoft.Reliability", "CA2002:DoNotLockOnObjectsWithWeakIdentity", Justification = "no multi-threaded usage")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "API taken from data model")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "API taken from data model")]
    internal IValueList InnerAuthorizedObjectList
    {
      // The stored list is cast to ValueList, so a different IValueList implementation held here
      // would throw InvalidCastException.
      get { return (ValueList)this[MethodBase.GetCurrentMethod()]; }
    }

    ManagedAuthorizedObjectCollection objectAuthorizations;

    /// <summary>
    /// Gets the managed list of authorized objects.
    /// </summary>
    public ManagedAuthorizedObjectCollection AuthorizedObjects
    {
      [DebuggerStepThrough]
      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "API taken from data model")]
      get
      {
        // The wrapper is created lazily on first access and cached afterwards, so every caller
        // shares the same wrapper over the inner list.
        if (objectAuthorizations == null) {
          objectAuthorizations = new ManagedAuthorizedObjectCollection(InnerAuthorizedObjectList);
        }
        return objectAuthorizations;
      }
    }

    /// <summary>
    /// Gets the denied LogicalTreeNode object list.
    /// Not managed directly by the data model.
    /// </summary>
    [DataMember(typeof(DataObject), FetchMode = FetchMode.ObjectFetching)]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "API taken from data model")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "API taken from data model")]
    internal IValueList InnerDeniedLogicalTreeNodeList
    {
      get { return (ValueList)this[MethodBase.GetCurrentMethod()]; }
    }

    UserGroupLogicalTreeAuthorization logicalTreeAuthorization;

    UserGroupLogicalTreeAuthorization UserGroupLogicalTreeAuthorization {
      get {
        // Built lazily over the denied-node list. Tree authorisation is stored as a list of
        // denials, not grants.
        if (logicalTreeAuthorization == null) {
          logicalTreeAuthorization = new UserGroupLogicalTreeAuthorization(InnerDeniedLogicalTreeNodeList, this);
        }
        return logicalTreeAuthorization;
      }
    }

    /// <summary>
    /// Gets the LogicalTreeNode objects for which the UserGroup has no authorization.
    /// </summary>
    public IEnumerable<LogicalTreeNode> DeniedLogicalTreeNodes
    {
      [DebuggerStepThrough]
      get { return UserGroupLogicalTreeAuthorization.DeniedLogicalTreeNodes; }
    }

    /// <summary>
    /// Checks the authorization for a LogicalTreeNode specified by the given ObjectId.
    /// </summary>
    /// <param name="ownerObjectId">The object id of the LogicalTreeNode required access on.</param>
    /// <returns><value>true</value> if the LogicalTreeNode specified by the given ObjectId
    /// could be accessed by the UserGroup, otherwise <value>false</value>.</returns>
    public bool HasLogicalTreeAuthorization(ObjectId ownerObjectId)
    {
      return UserGroupLogicalTreeAuthorization.HasAuthorization(ownerObjectId);
    }

    /// <summary>
    /// Checks the authorization for an LogicalTreeNode object.
    /// </summary>
    /// <param name="logicalTreeNode">The LogicalTreeNode object to be checked.</param>
    /// <returns><value>true</value> if the LogicalTreeNode could be accessed by the UserGroup,
    /// otherwise <value>false</value>.</returns>
    public bool HasAuthorization(LogicalTreeNode logicalTreeNode)
    {
      return UserGroupLogicalTreeAuthorization.HasAuthorization(logicalTreeNode);
    }

    /// <summary>
    /// Adds the authorization for an LogicalTreeNode.
    /// </summary>
    /// <param name="logicalTreeNode">The LogicalTreeNode object to be added to the authorization.</param>
    /// <returns><value>true</value> if the authorization was added, otherwise <value>false</value>.</returns>
    public bool AddAuthorization(LogicalTreeNode logicalTreeNode)
    {
      return this.UserGroupLogicalTreeAuthorization.AddAuthorization(logicalTreeNode);
    }

    /// <summary>
    /// Removes the authorization for an LogicalTreeNode.
    /// </summary>
    /// <param name="logicalTreeNode">The LogicalTreeNode object to be removed from authorization.</param>
    /// <returns><value>false</value> if the authorization was unknown, otherwise <value>true</value>.</returns>
    public bool RemoveAuthorization(LogicalTreeNode logicalTreeNode)
    {
      return UserGroupLogicalTreeAuthorization.RemoveAuthorization(logicalTreeNode);
    }

    /// <summary>
    /// Checks the authorization for an IMatrixOutput object.
    /// </summary>
    /// <param name="matrixOutput">The IMatrixOutput object to be checked.</param>
    /// <returns><value>true</value> if the IMatrixOutput could be accessed by the UserGroup,
    /// otherwise <value>false</value>.</returns>
    public bool HasAuthorization(IMatrixOutput matrixOutput)
    {
      var outputDo = matrixOutput as DataObject;
      if (outputDo == null) {
        // Only DataObject instances can be stored in the authorised list, so any other
        // IMatrixOutput implementation is rejected.
        throw new ArgumentOutOfRangeException("matrixOutput", string.Format("IMatrixOutput must be a DataObject: {0}", matrixOutput));
      }
      return AuthorizedObjects.Contains(outputDo);
    }

    /// <summary>
    /// Adds the authorization for an IMatrixOutput object.
    /// </summary>
    /// <param name="matrixOutput">The IMatrixOutput object to be added to the authorization.</param>
    public void AddAuthorization(IMatrixOutput matrixOutput)
    {
      // Unlike HasAuthorization, this passes the interface straight through without the DataObject
      // check.
      AuthorizedObjects.Add(matrixOutput);
    }

    /// <summary>
    /// Removes the authorization for an IMatrixOutput object.
    /// </summary>
    /// <param name="matrixOutput">The IMatrixOutput object to be removed from the authorization.</param>
    public void RemoveAuthorization(IMatrixOutput matrixOutput)
    {
      AuthorizedObjects.Remove(matrixOutput);
    }

    /// <summary>
    /// Gets the authorized DecoderChannelDataObject objects.
    /// </summary>
    public IEnumerable<DecoderChannelDataObject> AuthorizedDecoderChannels {
      get { return AuthorizedObjects.AuthorizedDecoderChannels; }
    }

    /// <summary>
    /// Checks the authorization for a DecoderChannelDataObject object.
    /// </summary>
    /// <param name="dataObject">The DecoderChannelDataObject object to be checked.</param>
    /// <returns><value>true</value> if the DecoderChannelDataObject could be accessed by the UserGroup,
    /// otherwise <value>false</value>.</returns>
    public bool HasAuthorization(DecoderChannelDataObject dataObject) {
      return AuthorizedObjects.Contains(dataObject);
    }

    /// <summary>
    /// Adds the authorization for a DecoderChannelDataObject object.
    /// </summary>
    /// <param name="dataObject">The DecoderChannelDataObject object to be added to the authorization.</param>
    public void AddAuthorization(DecoderChannelDataObject dataObject) {
      AuthorizedObjects.Add(dataObject);
    }

    /// <summary>
    /// Removes the authorization for an DecoderChannelDataObject object.
    /// </summary>
    /// <param name="dataObject">The DecoderChannelDataObject object to be removed from the authorization.</param>
    public void RemoveAuthorization(DecoderChannelDataObject dataObject) {
      AuthorizedObjects.Remove(dataObject);
    }

    /// <summary>
    /// Checks the authorization for an EventTypeDataObject object.
    /// </summary>
    /// <param name="dataObject">The EventTypeDataObject object to be checked.</param>
    /// <returns><value>true</value> if the EventTypeDataObject could be accessed by the UserGroup,
    /// otherwise <value>false</value>.</returns>
    public bool HasAuthorization(EventTypeDataObject dataObject) {
      return AuthorizedObjects.Contains(dataObject);
    }

    /// <summary>
    /// Adds the authorization for an EventTypeDataObject object.
    /// </summary>
    /// <param name="dataObject">The EventTypeDataObject object to be added to the authorization.</param>
    public void AddAuthorization(EventTypeDataObject dataObject) {
      AuthorizedObjects.Add(dataObject);
    }

    /// <summary>
    /// Removes the authorization for an EventTypeDataObject object.
    /// </summary>
    /// <param name="dataObject">The EventTypeDataObject object to be removed from the authorization.</param>
    public void RemoveAuthorization(EventTypeDataObject dataObject) {
      AuthorizedObjects.Remove(dataObject);
    }

    /// <summary>
    /// Copies the authorization for all DecoderChannelDataObject from a UserGroup to this UserGroup.
    /// </summary>
    /// <param name="fromUserGroup">The UserGroup object from copying the authorization.</param>
    public void CopyDecoderChannelAuthorizations(UserGroupBaseDataObject fromUserGroup)
    {
      AuthorizedObjects.CopyDecoderChannelAuthorizations(fromUserGroup);
    }

    /// <summary>
    /// Copies the authorization for all LogicalTreeNode objects from a UserGroup to this UserGroup.
    /// </summary>
    /// <param name="fromUserGroup">The UserGroup object from copying the authorization.</param>
    public void CopyLogicalTreeAuthorizations(UserGroupBaseDataObject fromUserGroup)
    {
      UserGroupLogicalTreeAuthorization.CopyLogicalTreeAuthorizations(fromUserGroup);
    }

    /// <summary>
    /// Copies the authorization for all LogicalTreeNode objects from a list to this list.
    /// </summary>
    /// <param name="fromSource">the enumerator for the sequence of logical tree nodes.</param>
    /// <returns>the count of denied logical tree nodes.</returns>
    public int CopyLogicalTreeAuthorizations(IEnumerable<LogicalTreeNode> fromSource)
    {
      // Returns the number of nodes that end up denied, not the number copied.
      return UserGroupLogicalTreeAuthorization.CopyLogicalTreeAuthorizations(fromSource);
    }

    /// <summary>
    /// Copies the authorization for all DecoderChannelDataObject from a list to this list.
    /// </summary>
    /// <param name="fromSource">the enumerator for the sequence of decoder channel objects.</param>
    /// <returns>the count of unauthorized objects.</returns>
    public int CopyDecoderChannelAuthorizations(IEnumerable<DecoderChannelDataObject> fromSource)
    {
      // Returns the number of channels left unauthorised.
      return AuthorizedObjects.CopyDecoderChannelAuthorizations(fromSource);
    }

    #endregion

    #region Inner list of EventTypePermission objects

    /// <summary>
    /// Gets the event permission list.
    /// Not managed directly by the data model.
    /// </summary>
    [DataMember(typeof(EventTypePermission), FetchMode = FetchMode.ObjectFetching)]
    [SuppressMessage("Microsoft.Reliability", "CA2002:DoNotLockOnObjectsWithWeakIdentity", Justification = "no multi-threaded usage")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "API taken from data model")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "API taken from data model")]
    internal IValueList InnerEventPermissionList
    {
      get { return (ValueList)this[MethodBase.GetCurrentMethod()]; }
    }

    ManagedEventPermissionCollection eventPermissions;

    /// <summary>
    /// Gets the managed event permission collection.
    /// </summary>
    public ManagedEventPermissionCollection EventPermissions
    {
      [DebuggerStepThrough]
      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "API taken from data model")]
      get
      {
        // Cached like AuthorizedObjects, so the managed collection wraps the same inner list for
        // the lifetime of this object.
        if (eventPermissions == null) {
          eventPermissions = new ManagedEventPermissionCollection(InnerEventPermissionList);
        }
        return eventPermissions;
      }
    }

    #endregion

    #region Publics -> properties

    /// <summary>
    /// Gets the DirectiveObject objects associated with the UserGroup.
    /// </summary>
    [DataMember(typeof(DirectiveObject), Binding.Composite, KeyMember = "Target", FetchMode = FetchMode.ListObjectsFetching)]
    public ValueCollection<DirectiveObject> DirectiveObjects
    {
      // A new wrapper is returned on every access. Changes go through to the underlying stored
      // value, so references to the wrapper do not need to be kept.
      get { return new ValueCollection<DirectiveObject>(this[MethodBase.GetCurrentMethod()], this); }
    }

    /// <summary>
    /// Gets the CameraPermission objects associated with the UserGroup.
    /// </summary>
    [DataMember(typeof(CameraDataDirectiveObject), Binding.Composite, KeyMember = "Target", FetchMode = FetchMode.ListObjectsFetching)]
    public ValueCollection<CameraDataDirectiveObject> CameraPermissions
    {
      // Entries are keyed by Target, so there is one camera permission exception per camera.
      get { return new ValueCollection<CameraDataDirectiveObject>(this[MethodBase.GetCurrentMethod()], this); }
    }

    /// <summary>
    /// Gets or sets the default camera permission.
    /// </summary>
    [DataMember(Binding.Composite, StorageMode = StorageMode.Object)]
    public CameraPermissionDataObject DefaultCameraPermission
    {
      // Stored with StorageMode.Object, so the permission object is kept as a whole value rather
      // than linked.
      get { return (CameraPermissionDataObject) this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets the ServerAccess objects associated with the UserGroup.
    /// </summary>
    [DataMember(typeof(ServerAccessDataObject), Binding.Composite)]
    public ValueCollection<ServerAccessDataObject> ServerAccessList
    {
      get { return new ValueCollection<ServerAccessDataObject>(this[MethodBase.GetCurrentMethod()], this); }
    }

    /// <summary>
    /// Gets or sets the password object that is used when a remote user group is logged in.
    /// </summary>
    [DataMember(IsObsolete = true)]
    public byte[] RemoteUserGroupPassword
    {
      // Marked obsolete in the data model and kept only so that stored data can still be read.
      get { return (byte[])this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the security settings of this user group.
    /// </summary>
    [DataMember(Binding.Composite)]
    public SecuritySettingsDataObject SecuritySettings
    {
      [DebuggerStepThrough]
      get { return (SecuritySettingsDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the application permissions of this user group.
    /// </summary>
    [DataMember(Binding.Composite)]
    public ApplicationPermissionsDataObject ApplicationPermissions
    {
      [DebuggerStepThrough]
      get { return (ApplicationPermissionsDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the single assignment user group for threat level 1.
    /// </summary>
    [DataMember]
    public UserGroupBaseDataObject ThreatLevel1Group
    {
      // Each threat level holds a single assigned group, which may be null when nothing is
      // assigned.
      [DebuggerStepThrough]
      get { return (UserGroupBaseDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the single assignment user group for threat level 2.
    /// </summary>
    [DataMember]
    public UserGroupBaseDataObject ThreatLevel2Group
    {
      [DebuggerStepThrough]
      get { return (UserGroupBaseDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the single assignment user group for threat level 3.
    /// </summary>
    [DataMember]
    public UserGroupBaseDataObject ThreatLevel3Group
    {
      [DebuggerStepThrough]
      get { return (UserGroupBaseDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Gets or sets the single assignment user group for threat level 4.
    /// </summary>
    [DataMember]
    public UserGroupBaseDataObject ThreatLevel4Group
    {
      [DebuggerStepThrough]
      get { return (UserGroupBaseDataObject)this[MethodBase.GetCurrentMethod()]; }
      [DebuggerStepThrough]
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }
    #endregion
  }
}
