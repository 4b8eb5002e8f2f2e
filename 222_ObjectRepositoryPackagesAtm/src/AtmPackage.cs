using System;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Atm
{
    /// <summary>
    /// Represents the data package for managing ATM data objects.
    /// </summary>
    [DataPackage(MajorVersion=2, MinorVersion=0)]
    public class AtmPackage : IDataPackage
    {
        /// <summary>
        /// This method is used to create the default instance of the object. If a given instance already exists, the method should not modify data. Upgrading/changing existing data happens in the Upgrade method.
        /// </summary>
        public void Install(ObjectBroker broker)
        {
        }

        /// <summary>
        /// Upgrades the package from one object model version to another
        /// </summary>
        /// <remarks>This is where the majority of the migration logic goes. It often has the form of a big selection statement where one case is executed on migration from one version to another.</remarks>
        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            // Only the step to major version 2 is handled. Every other version returns false.
            if (newMajorVersion == 2)
            {
                // Only the first stored AtmDataObject is migrated. Any further ones are left as
                // they are.
                var atm = helper.Broker[typeof(AtmDataObject)].GetFirst<AtmDataObject>();
                // With no ATM stored there is nothing to move, and the upgrade still counts as
                // successful.
                if (atm is null)
                    return true;

                var dtp = new DtpDataObject();
                dtp.ComPort = atm.ComPort;
                // A display name still at the default ATM resource text is replaced by the default
                // DTP text. A name the user changed is kept.
                dtp.DisplayName = atm.DisplayName == Resources.Resource.AtmDevice ? Resources.Resource.DtpDevice : atm.DisplayName;
                // Each pair of old inputs becomes one ATM slot. Slot indexes run from 0 to 3, so
                // Atm1 takes Input01/Input02 with index 0, and Atm4 takes Input07/Input08 with
                // index 3.
                dtp.Atm1 = CreateAtmDataObject(atm.Input01, atm.Input02, 0);
                dtp.Atm2 = CreateAtmDataObject(atm.Input03, atm.Input04, 1);
                dtp.Atm3 = CreateAtmDataObject(atm.Input05, atm.Input06, 2);
                dtp.Atm4 = CreateAtmDataObject(atm.Input07, atm.Input08, 3);
                // The DTP is added before the old ATM is removed, so its input objects are already
                // re-parented under the new ATM objects.
                helper.Broker.Add(dtp);
                helper.Broker.Remove(atm);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds one ATM for a DTP slot from up to two old inputs. It returns null when both
        /// inputs are null, which leaves that slot empty.
        /// </summary>
        private AtmDataObject CreateAtmDataObject(AtmInputDataObject atmInputDataObject1, AtmInputDataObject atmInputDataObject2, int index)
        {
            if (atmInputDataObject1 is null && atmInputDataObject2 is null)
                return null;

            var atmDataObject = new AtmDataObject();
            // A timeout of 0 is written explicitly instead of relying on a stored default.
            atmDataObject.ConnectionTimeoutInHours = 0;
            atmDataObject.InputNrOnDtp = index;
            // The name is 1-based while the index is 0-based, so index 2 gives the ATM resource
            // text followed by "3".
            atmDataObject.DisplayName = Resources.Resource.AtmDisplayName + (index + 1).ToString();
            atmDataObject.Input01 = atmInputDataObject1;
            atmDataObject.Input02 = atmInputDataObject2;
            // Input numbers are renumbered to 0 and 1 within the new ATM, whatever they were
            // before. A null input is skipped, so a single input can still fill a slot.
            if (!(atmInputDataObject1 is null))
                atmInputDataObject1.InputNr = 0;
            if (!(atmInputDataObject2 is null))
                atmInputDataObject2.InputNr = 1;
            return atmDataObject;
        }

        /// <summary>
        /// Reintegrate data on the Object Design Server from a development system.
        /// </summary>
        /// <param name="helper">The migration helper.</param>
        /// <param name="sourceMajorVersion">Differs between different reintegration handler implementations. Might encode branch code or version identification.</param>
        /// <param name="sourceBranch">Differs between different reintegration handler implementations. Might encode a sequence from branch code and version number.</param>
        /// <param name="resultingVersion">The data model version resulting from the reintegration. -1 if no data migration was performed</param>
        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // No branch reintegration is supported, so no data is migrated.
            resultingVersion = -1;
            return false;
        }
    }
}
