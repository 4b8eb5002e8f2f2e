/*
 * One step of a sequence: a dwell time, an ordered list of actions and a position. The owning
 * SequenceDataObject is reached by casting Owner.
 */
using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Sequence
{
  [DataClass(typeof(SequencePackage))]
  public class SequenceStepDataItem : CoreDataItem
  {
    #region Constructors
    public SequenceStepDataItem()
    {
    }
    #endregion

    #region Attributes

    public SequenceDataObject Sequence
    {
      // A direct cast, so it throws InvalidCastException if the owner is any other type.
      get { return (SequenceDataObject)Owner; }
    }

    [DataMember(StorageMode = StorageMode.Serialized)]
    public int DwellTime
    {
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember(typeof(SequenceStepActionsDataItem))]
    public ValueCollection<SequenceStepActionsDataItem> SequenceStepsActionList
    {
      // Each access builds a new wrapper over the stored member, bound to this step as owner.
      get { return new ValueCollection<SequenceStepActionsDataItem>(this[MethodBase.GetCurrentMethod()], this); }
    }

    [DataMember(StorageMode = StorageMode.Serialized)]
    public int Position
    {
      // SequencePackage.UpdateSequenceStepPosition sets this as a 0-based index in list order.
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    #endregion
  }
}
