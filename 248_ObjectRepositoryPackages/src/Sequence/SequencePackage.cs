/*
 * Schema package for sequences. Install creates the single SequenceCollection once. Upgrade
 * migrates stored sequence data for major versions 6, 7 and 8, one version per call.
 */
using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Vms;

namespace ObjectRepository.Packages.Sequence
{
  [DataPackage(MajorVersion = 8, MinorVersion = 0)]
  public class SequencePackage : IDataPackage
  {
    private void UpdateSequenceStepPosition(SequenceDataObject sequence)
    {
      // Steps are numbered from 0 in list order, so three steps get 0, 1 and 2.
      int position = 0;

      foreach (SequenceStepDataItem step in sequence.SequenceStepList)
      {
        step.Position = position++;
      }
    }

    #region IDataPackage Members

    public void Install(ObjectBroker broker)
    {
      CreateSequenceCollection(broker);
    }

    private void CreateSequenceCollection(ObjectBroker broker)
    {
      // The existence check keeps repeated installs from adding a second collection.
      if (!broker[typeof(SequenceCollection)].Exists())
      {
        SequenceCollection sequenceCollection = new SequenceCollection();
        broker.Add(sequenceCollection);
      }
    }

    public bool Upgrade(MigrationHelper helper, int majorVersion)
    {
      if (majorVersion == 6)
      {
        IExtent sequencestepactions = helper.Broker[typeof(SequenceStepActionsDataItem)];
        foreach (SequenceStepActionsDataItem stepaction in sequencestepactions)
        {
          // re-assign the camera so that the configured flag is updated
          stepaction.VideoDevice = stepaction.VideoDevice;
        }

        return true;
      }

      if (majorVersion == 7)
      {
        // Version 7 numbers every sequence 1, 2, 3 and so on in broker order, overwriting any
        // earlier logical numbers.
        int logicalNumber = 1;
        foreach (SequenceDataObject sequence in helper.Broker[typeof(SequenceDataObject)])
        {
          sequence.LogicalNumber = logicalNumber++;
        }

        return true;
      }

      if (majorVersion == 8)
      {
        // Version 8 migrates the members of both step item types to bit members.
        helper.MigrateToBitMembers(typeof(SequenceStepActionsDataItem));
        helper.MigrateToBitMembers(typeof(SequenceStepDataItem));

        return true;
      }

      return false ;
    }

    public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
    {
      // Branch reintegration is not handled: the result is always -1 and false.
      resultingVersion = -1;
      return false;
    }

    #endregion
  }
}
