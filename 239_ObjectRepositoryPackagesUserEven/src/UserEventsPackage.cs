/*
 * Declares version 1.0 of the user events package. Install seeds four user event objects when none
 * exist, while Upgrade and ReintegrateBranch change nothing.
 */
using ObjectRepository.Packages.Vms;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.UserEvents
{
    [DataPackage(MajorVersion = 1, MinorVersion = 0)]
    public class UserEventsPackage : IDataPackage
    {
        public void Install(ObjectBroker broker)
        {
            // Seeding only when no user event object exists keeps repeated installs from adding
            // duplicates.
            if (!broker[typeof(UserEventDataObject)].Exists())
            {
                for (var i = 1; i <= 4; i++)
                {
                    var userEvent = new UserEventDataObject();
                    // Each name is the resource string with the counter appended, so i = 3 yields
                    // UserEventName followed by "3".
                    userEvent.DisplayName = Resources.UserEventName + i;
                    userEvent.Number = i;
                    broker.Add(userEvent);
                }
            }
        }

        public bool Upgrade(MigrationHelper helper, int newMajorVersion)
        {
            return false;
        }

        public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
        {
            // An out parameter must be assigned before returning, so it gets -1 even though
            // nothing is merged.
            resultingVersion = -1;
            return false;
        }
    }
}
