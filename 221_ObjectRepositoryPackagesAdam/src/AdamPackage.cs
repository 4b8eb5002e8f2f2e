/*
 * Declares the data package at version 2.2 and migrates its stored objects. Install does nothing.
 * An upgrade to major version 2 trims every stored box's inputs and relays to their maximum counts
 * and returns true. Any other target version, and every branch reintegration, returns false.
 */
using System.Collections.Generic;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.Adam
{
    [DataPackage(TypeKey = "DigitalIOBoxPackage", MajorVersion = 2, MinorVersion = 2)]
    public class AdamPackage : IDataPackage
    {
        public void Install(ObjectBroker broker)
        {
        }

        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            if (newMajorVersion == 2)
            {
                foreach (AdamDataObject adam in (System.Collections.IEnumerable)helper.Broker[typeof(AdamDataObject)])
                {
                    var inputs = adam.Inputs.ToArray(typeof(AdamInputDataObject)) as AdamInputDataObject[];
                    // Keeps the first MaxInputs entries in array order. With 20 inputs, i takes
                    // the values 18 and 19 and those two are removed. With 18 or fewer, the loop
                    // body never runs.
                    for (int i = AdamInputDataObject.MaxInputs; i < inputs.Length; i++)
                    {
                        adam.Inputs.Remove(inputs[i]);
                    }

                    var relays = adam.Relays.ToArray(typeof(AdamRelayDataObject)) as AdamRelayDataObject[];
                    for (int i = AdamRelayDataObject.MaxRelays; i < relays.Length; i++)
                    {
                        adam.Relays.Remove(relays[i]);
                    }
                }

                return true;
            }

            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // The out parameter must be set before returning, so -1 goes with the false result.
            resultingVersion = -1;
            return false;
        }
    }
}
