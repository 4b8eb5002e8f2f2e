/*
 * Holds twelve per-camera boolean permission flags as data members of a repository object. Each
 * property reads and writes through the inherited DataObject indexer, keyed by the running
 * accessor's MethodBase, so no value sits in a field of this class. The public constructor can
 * apply a default pattern, AssignValues copies a full set from any ICameraPermission, and
 * EqualsInitialDefault tests for that same pattern. All three list every flag by hand, so a new
 * flag has to be added to each of them to keep them in step.
 */
namespace ObjectRepository.Packages.UserManagement
{
  using System.Reflection;

  using ObjectRepository.TypeSystem;

  [DataClass(typeof(UserManagementPackage))]
  public class CameraPermissionDataObject : DataObject, ICameraPermission
  {
    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool Playback
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool Live
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool PlaybackAudio
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool LiveAudio
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool MetaData
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool PTZ
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool PTZPresets
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool PTZAux
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool Export
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool ManualRecording
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool ReferenceImage
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Asynch)]
    public bool PrivacyProtection
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    /// <summary>
    /// Leaves every flag unassigned; being private, it cannot be used from outside this class, so
    /// other code must choose the bool overload.
    /// </summary>
    private CameraPermissionDataObject()
    {
    }

    /// <summary>
    /// With initDefaults true, every permission is granted except PrivacyProtection, which is set
    /// false; with false, no flag is assigned here at all.
    /// </summary>
    public CameraPermissionDataObject(bool initDefaults)
    {
      if (initDefaults)
      {
        Live = true;
        MetaData = true;
        Playback = true;
        LiveAudio = true;
        PlaybackAudio = true;

        PTZ = true;
        PTZAux = true;
        PTZPresets = true;
        Export = true;
        ManualRecording = true;
        ReferenceImage = true;
        // PrivacyProtection is the only flag that defaults to false, which is why
        // EqualsInitialDefault checks it negated.
        PrivacyProtection = false;
      }
    }

    /// <summary>
    /// Copies all twelve flags one by one; a null permission throws NullReferenceException at the
    /// first read, after no flag has been changed.
    /// </summary>
    public void AssignValues(ICameraPermission permission)
    {
      Live = permission.Live;
      MetaData = permission.MetaData;
      Playback = permission.Playback;
      LiveAudio = permission.LiveAudio;
      PlaybackAudio = permission.PlaybackAudio;
      PTZ = permission.PTZ;
      PTZAux = permission.PTZAux;
      PTZPresets = permission.PTZPresets;
      Export = permission.Export;
      ManualRecording = permission.ManualRecording;
      ReferenceImage = permission.ReferenceImage;
      PrivacyProtection = permission.PrivacyProtection;
    }

    /// <summary>
    /// True only when every flag matches what the constructor sets with initDefaults true. Example:
    /// new CameraPermissionDataObject(true) gives true; clearing Export alone, or setting
    /// PrivacyProtection, gives false.
    /// </summary>
    public bool EqualsInitialDefault()
    {
      return Live &&
             MetaData &&
             Playback &&
             LiveAudio &&
             PlaybackAudio &&
             PTZ &&
             PTZAux &&
             PTZPresets &&
             Export &&
             ManualRecording &&
             ReferenceImage &&
             !PrivacyProtection;
    }
  }
}
