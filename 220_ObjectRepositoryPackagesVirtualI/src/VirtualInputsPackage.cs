using ObjectRepository.TypeSystem;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Vms;


namespace ObjectRepository.Packages.VirtualInputs
{
  /// <summary>
  /// VirtualInputsPackage - Installs, upgrades and re-integrates all DataObjects
  /// </summary>
  [DataPackage(MajorVersion = 3, MinorVersion = 0)]
  public class VirtualInputsPackage : IDataPackage
  {
    private static void Create(ObjectBroker broker)
    {
      VirtualInputsDeviceDataObject deviceDo = new VirtualInputsDeviceDataObject();
      deviceDo.DisplayName = Resources.VirtualInputsDeviceName;

      broker.Add(deviceDo);
    }

    /// <summary>
    /// Installs all DataObjects
    /// </summary>
    /// <param name="broker"></param>
    public void Install(ObjectBroker broker)
    {
      Create(broker);
    }

    /// <summary>
    /// Upgrades all DataObjects
    /// </summary>
    /// <param name="helper"></param>
    /// <param name="newMajorVersion"></param>
    /// <returns></returns>
    public bool Upgrade(MigrationHelper helper, int newMajorVersion)
    {
      // Version 2 adds the device only when none exists, so running this step again does not
      // create a second one.
      if( newMajorVersion == 2 )
      {
        if( helper.Broker[typeof( VirtualInputsDeviceDataObject )].Exists() == false )
        {
          Create(helper.Broker);
        }
        return( true );
      }

      if( newMajorVersion == 3 )
      {
        // RDEEP-294
        foreach( VirtualInputDataObject element in helper.Broker[typeof( VirtualInputDataObject )])
        {
          // Keeps an input only if some device lists it in Inputs; inputs no device owns are
          // removed.
          if( helper.Broker[typeof( VirtualInputsDeviceDataObject )].Filter("Inputs", new object[] { element }).Exists() == false )
          {
            helper.Broker.Remove( element );
          }
        }
        return (true); 
      }

      // Any other target version is reported as not handled.
      return (false);
    }

    /// <summary>
    /// Re integrates a branch's data
    /// </summary>
    /// <param name="helper"></param>
    /// <param name="newMajorVersion"></param>
    /// <param name="sourceBranch"></param>
    /// <param name="resultingVersion"></param>
    /// <returns></returns>
    public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
    {
      // -1 goes with false: branch reintegration is not supported by this package.
      resultingVersion = -1;
      return (false);
    }
  }
}
