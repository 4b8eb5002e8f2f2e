/*
 * A named sequence of steps that carries a unique logical number meant to lie between
 * MIN_LOGICAL_NUMBER and MAX_LOGICAL_NUMBER. The static helpers scan existing sequences to test
 * whether a number is used and to pick the lowest free one.
 */
using System.Collections;
using System.Reflection;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Types;
using ObjectRepository.Packages.Core;

namespace ObjectRepository.Packages.Sequence
{
  [DataClass(typeof(SequencePackage), SecurityCheck = Secured.AddNoCheck)]
  [AuditTrailClass(DomainCategory.Configuration, "DeviceType_Sequence")]
  public class SequenceDataObject : CoreDataObject
  {
    public const int MIN_LOGICAL_NUMBER = 1;
    public const int MAX_LOGICAL_NUMBER = 9999;

    #region Constructors

    public SequenceDataObject() {}

    public SequenceDataObject(string displayname, int logicalNumber, int stepsItemsProStep)
      : base(displayname)
    {
      LogicalNumber = logicalNumber;
      StepsItemsProStep = stepsItemsProStep;
    }

    #endregion

    #region Attributes

    [DataMember(typeof(SequenceStepDataItem))]
    public ValueCollection<SequenceStepDataItem> SequenceStepList
    {
      get { return new ValueCollection<SequenceStepDataItem>(this[MethodBase.GetCurrentMethod()], this); }
    }

    [DataMember]
    public int StepsItemsProStep
    {
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    [DataMember]
    [Unique]
    public int LogicalNumber
    {
      get { return (int)this[MethodBase.GetCurrentMethod()]; }
      set { this[MethodBase.GetCurrentMethod()] = value; }
    }

    #endregion

    public static bool IsLogicalNumberInUse(ObjectBroker broker, int logicalNumber)
    {
      // Loads every sequence from the broker and delegates the scan to the overload below.
      return IsLogicalNumberInUse(broker[typeof(SequenceDataObject)], logicalNumber);
    }

    public static bool IsLogicalNumberInUse(ICollection sequences, int logicalNumber)
    {
      // A linear scan that returns at the first match. An empty collection gives false.
      foreach (SequenceDataObject seq in sequences)
      {
        if (seq.LogicalNumber == logicalNumber)
        {
          return true;
        }
      }

      return false;
    }

    public static int GetNewLogicalNumber(ObjectBroker broker)
    {
      ICollection views = broker[typeof(SequenceDataObject)];

      // Numbers are tried upward from 1, each with a full scan. For example, with 1, 2 and 4 in
      // use, the result is 3.
      for (int logicalNumber = MIN_LOGICAL_NUMBER; logicalNumber <= MAX_LOGICAL_NUMBER; logicalNumber++)
      {
        if (!IsLogicalNumberInUse(views, logicalNumber))
        {
          return logicalNumber;
        }
      }

      // When all of 1 through 9999 are taken, the result is 9999 even though that number is
      // already in use.
      return MAX_LOGICAL_NUMBER;
    }
  }
}
