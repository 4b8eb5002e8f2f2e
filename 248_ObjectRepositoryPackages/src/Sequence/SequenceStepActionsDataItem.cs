/*
 * One action inside a sequence step: a camera, a camera function, an int data value and a
 * position. The VideoDevice setter keeps the stored CameraConfigured flag in step with whether a
 * camera is set. Sequence is reached through the owning step.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Sequence
{
  [DataClass(typeof(SequencePackage))]
  public class SequenceStepActionsDataItem : CoreDataItem
  {
    #region Constructors
    public SequenceStepActionsDataItem()
    {
    }
    #endregion

    public SequenceDataObject Sequence
    {
      // Goes through SequenceStep, whose cast of Owner throws if the owner is not a
      // SequenceStepDataItem.
      get { return SequenceStep.Sequence; }
    }

    public SequenceStepDataItem SequenceStep
    {
      get { return (SequenceStepDataItem)Owner; }
    }

    [DataMember(StorageMode = StorageMode.Serialized)]
    public int Data
    {
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    public CameraDataObject VideoDevice
    {
      // The stored value is cast to DataObject first and then narrowed to CameraDataObject.
      get { return (CameraDataObject)(DataObject)this[MethodBase.GetCurrentMethod()]; }
      set
      {
        // The flag is updated before the camera is stored, and setting null clears it. The version
        // 6 upgrade reassigns each camera to itself just to refresh this flag.
        _CameraConfigured = value != null;

        this[MethodBase.GetCurrentMethod()] = value;
      }
    }

    public bool CameraConfigured
    {
      get { return _CameraConfigured; }
    }

    /// <summary>
    /// Stored under the type key "CameraConfigured". The setter is private, so only the VideoDevice
    /// setter changes it.
    /// </summary>
    [DataMember(TypeKey = "CameraConfigured", StorageMode = StorageMode.Serialized)]
    internal bool _CameraConfigured
    {
      get { return (bool)this[MethodBase.GetCurrentMethod()]; }
      private set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Serialized)]
    public int CameraFunction
    {
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(StorageMode = StorageMode.Serialized)]
    public int Position
    {
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }
  }
}
