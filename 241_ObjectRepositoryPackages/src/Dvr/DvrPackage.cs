/*
 * Declares the DVR data package at version 2.3. Installation adds nothing, branch reintegration is
 * refused with version -1, and upgrading handles only major version 2.
 */
using log4net;
using ObjectRepository.TypeSystem;
using System.Collections;

namespace ObjectRepository.Packages.Dvr
{
  [DataPackage(MajorVersion = 2, MinorVersion = 3, TypeKey = "DvrPackageTypeKey")]
  public class DvrPackage : IDataPackage
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof (DvrPackage));

    public void Install(ObjectBroker broker)
    {
    }

    public bool Upgrade(MigrationHelper helper, int newMajorVersion)
    {
      if (newMajorVersion != 2)
        return false;
      if (helper == null)
      {
        DvrPackage.Logger.Error("MigrationHelper is null.");
        return false;
      }
      // Seeds each DVR camera's stored IsInitialDomeCamera from IsDomeCamera, because
      // HasDomeProtocol reads that stored flag.
      foreach (DvrCameraDataObject cameraDataObject in (IEnumerable) helper.Broker[typeof (DvrCameraDataObject)])
        cameraDataObject.IsInitialDomeCamera = cameraDataObject.IsDomeCamera;
      return true;
    }

    public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
    {
      resultingVersion = -1;
      return false;
    }
  }
}
