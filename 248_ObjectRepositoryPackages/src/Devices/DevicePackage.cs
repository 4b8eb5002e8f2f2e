/*
 * Defines device package version 7.0. Install seeds singleton device objects, Upgrade runs one
 * migration step for each major version from 2 to 7, and ReintegrateBranch declines every branch
 * merge. Install and the version 7 step both add the threat-level device only when it is missing.
 */
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Network;
using ObjectRepository.TypeSystem;
using ObjectRepository.Types;
using System.Collections;
using System.Collections.Generic;

namespace ObjectRepository.Packages.Devices
{
  [DataPackage(MajorVersion = 7, MinorVersion = 0)]
  public sealed class DevicePackage : IDataPackage
  {
    private DevicePackage()
    {
    }

    /// <summary>
    /// Each existence check lets Install run again without adding duplicates. It adds only the
    /// device types that have no instance yet, each named from a resource string.
    /// </summary>
    public void Install(ObjectBroker broker)
    {
      if (!broker[typeof (AuthenticationNotifierDevice)].Exists())
        broker.Add(new AuthenticationNotifierDevice(Res.AuthenticationNotifierDevice));
      if (!broker[typeof (AlarmNotifierDevice)].Exists())
        broker.Add(new AlarmNotifierDevice(Res.AlarmNotifierDeviceName));
      if (!broker[typeof (TimeControlledBackupNotifierDevice)].Exists())
        broker.Add(new TimeControlledBackupNotifierDevice(Res.TimeControlledBackupNotifierDeviceName));
      if (!broker[typeof (ScriptLoggerDeviceDataObject)].Exists())
        broker.Add(new ScriptLoggerDeviceDataObject(Res.ScriptLoggerDeviceName));
      if (!broker[typeof (SystemEventDeviceDataObject)].Exists())
        broker.Add(new SystemEventDeviceDataObject(Res.SystemEventDeviceName));
      if (broker[typeof (ThreatLevelDeviceDataObject)].Exists())
        return;
      broker.Add(new ThreatLevelDeviceDataObject(Res.ThreatLevelDeviceName));
    }

    public bool Upgrade(MigrationHelper helper, int majorVersion)
    {
      switch (majorVersion)
      {
        // Builds the member code of the DisplayName member declared on CoreDataObject. It then
        // copies those values into the DisplayName member that CompoundDeviceDataObject declares
        // itself.
        case 2:
          TypeCode displayNameMemberCode = TypeManager.CreateMemberCode(typeof (CoreDataObject), "DisplayName", typeof (string));
          helper.MemberCopy(typeof (CompoundDeviceDataObject), "DisplayName", displayNameMemberCode);
          return true;
        case 3:
          // Renames every system-event device to the current resource name, whatever name it had
          // before.
          foreach (SystemEventDeviceDataObject dataObject in (IEnumerable) helper.Broker[typeof (SystemEventDeviceDataObject)])
            dataObject.DisplayName = Res.SystemEventDeviceName;
          return true;
        case 4:
          // Reads the old MappedPort and RemotePort integers by object id and moves them into
          // PublicPort and PrivatePort.
          TypeCode mappedPortMemberCode = TypeManager.CreateMemberCode(typeof (PortMappingDataObject), "MappedPort", typeof (int));
          TypeCode remotePortMemberCode = TypeManager.CreateMemberCode(typeof (PortMappingDataObject), "RemotePort", typeof (int));
          foreach (PortMappingDataObject dataObject in (IEnumerable) helper.Broker[typeof (PortMappingDataObject)])
          {
            ObjectId objectId = DataObject.GetObjectId(dataObject);
            dataObject.PublicPort = (int) helper.GetMemberValue(objectId, mappedPortMemberCode, ValueDataType.Integer);
            dataObject.PrivatePort = (int) helper.GetMemberValue(objectId, remotePortMemberCode, ValueDataType.Integer);
          }
          return true;
        case 5:
          // Converts the bit members first, then derives Protocol from PrivatePort. The lookup
          // holds 80, 443 and 1756 plus the ranges 8080–8087, 8443–8450 and 8756–8763. These
          // ranges never overlap, so Add never meets a duplicate key.
          helper.MigrateToBitMembers(typeof (PortMappingDataObject));
          Dictionary<int, Protocol> protocolByPort = new Dictionary<int, Protocol>();
          protocolByPort.Add(80, Protocol.Http);
          protocolByPort.Add(443, Protocol.Https);
          protocolByPort.Add(1756, Protocol.Rcpp);
          for (int index = 0; index <= 7; ++index)
          {
            protocolByPort.Add(8080 + index, Protocol.Http);
            protocolByPort.Add(8443 + index, Protocol.Https);
            protocolByPort.Add(8756 + index, Protocol.Rcpp);
          }
          foreach (PortMappingDataObject dataObject in (IEnumerable) helper.Broker[typeof (PortMappingDataObject)])
          {
            Protocol protocol;
            // Ports missing from the table fall back to Https. For example, 8081 gives Http, 8763
            // gives Rcpp, and 8764 or 22 gives Https.
            if (!protocolByPort.TryGetValue(dataObject.PrivatePort, out protocol))
              protocol = Protocol.Https;
            dataObject.Protocol = protocol;
          }
          return true;
        case 6:
          // Removes every GeoInformationCameraDataObject from the broker.
          foreach (object o in (IEnumerable) helper.Broker[typeof (GeoInformationCameraDataObject)])
            helper.Broker.Remove(o);
          return true;
        case 7:
          if (!helper.Broker[typeof (ThreatLevelDeviceDataObject)].Exists())
            helper.Broker.Add(new ThreatLevelDeviceDataObject(Res.ThreatLevelDeviceName));
          return true;
      }
      // Any major version outside 2 to 7 returns false.
      return false;
    }

    public bool ReintegrateBranch(
      MigrationHelper helper,
      int newMajorVersion,
      string sourceBranch,
      out int resultingVersion)
    {
      // Branch reintegration is not handled: it always reports -1 and false.
      resultingVersion = -1;
      return false;
    }
  }
}
