/*
 * Installs and migrates the multisite server data: a set of server-list column records, one root
 * object that holds all ServerDataObject instances, and one access-token settings object. Install
 * and the version steps share the same private creators, and each creator does nothing when its
 * type already exists, so running them again adds no duplicates. Upgrade is called with one target
 * major version at a time and runs only that step; the highest step, 6, matches MajorVersion in
 * the attribute.
 */
using ObjectRepository.Attributes;
using ObjectRepository.TypeSystem;

namespace ObjectRepository.Packages.MultisiteServer
{
    [DataPackage(MajorVersion = 6, MinorVersion = 0)]
    public class MultisiteServerPackage : IDataPackage
    {
        #region Public Methods

        /// <summary>
        /// Fresh install runs all three creators, so the store ends up in the same state as one
        /// upgraded through every step.
        /// </summary>
        public void Install(ObjectBroker broker)
        {
            InitializeServerlist(broker);
            CreateMultisiteServersRootDataObject(broker);
            CreateMultisiteAccessTokenSettings(broker);
        }

        /// <summary>
        /// Each known version returns true after its step; any other version falls through to
        /// false.
        /// </summary>
        public bool Upgrade(MigrationHelper helper, int majorVersion)
        {
            if (majorVersion == 2)
            {
                // Finds the server whose LogicalNumber is 0 and gives it the next free number.
                // Example: numbers 0, 1 and 3 make it 4. The running maximum starts at 0, so if
                // every number is 0 or below, the server becomes 1.
                int logicalNumber = 0;
                ServerDataObject localServerDataObject = null;

                foreach (ServerDataObject serverDataObject in helper.Broker[typeof(ServerDataObject)])
                {
                    // If several servers have number 0, the last one enumerated is the one
                    // renumbered; if none has 0, nothing changes.
                    if (serverDataObject.LogicalNumber == 0)
                    {
                        localServerDataObject = serverDataObject;
                    }

                    if (logicalNumber < serverDataObject.LogicalNumber)
                    {
                        logicalNumber = serverDataObject.LogicalNumber;
                    }
                }

                if (localServerDataObject != null)
                {
                    localServerDataObject.LogicalNumber = logicalNumber + 1;
                }

                return true;
            }

            if (majorVersion == 3)
            {
                // Skipped entirely when any column record already exists.
                InitializeServerlist(helper.Broker);
                return true;
            }

            if (majorVersion == 4)
            {
                foreach (ServerListDataObject serverListData in helper.Broker[typeof(ServerListDataObject)])
                {
                    // Columns that are visible become included; hidden ones keep their current
                    // Included value.
                    if (serverListData.Visible)
                    {
                        serverListData.Included = true;
                    }
                }

                return true;
            }

            if (majorVersion == 5)
            {
                // The root must exist before it is fetched, so the creator runs first; every
                // existing server is then attached to its MultisiteServers collection.
                CreateMultisiteServersRootDataObject(helper.Broker);
                var multisiteServersRootDataObject = helper.Broker[typeof(MultisiteServersRootDataObject)].GetFirst() as MultisiteServersRootDataObject;
                foreach (ServerDataObject serverData in helper.Broker[typeof(ServerDataObject)])
                {
                    multisiteServersRootDataObject.MultisiteServers.Add(serverData);
                }

                return true;
            }

            if (majorVersion == 6)
            {
                CreateMultisiteAccessTokenSettings(helper.Broker);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Branch reintegration is not handled: it always reports failure with version -1.
        /// </summary>
        public bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch,
                                      out int resultingVersion)
        {
            resultingVersion = -1;
            return false;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates column records 1 through 10, all hidden and not included, each with the default
        /// header for its number.
        /// </summary>
        private static void InitializeServerlist(ObjectBroker broker)
        {
            if (broker[typeof(ServerListDataObject)].Exists())
            {
                return;
            }

            for (int i = 1; i <= 10; i++)
            {
                var data = new ServerListDataObject();
                data.Visible = false;
                data.Included = false;
                data.ColumnNumber = i;
                data.HeaderText = ServerListDataObject.DefaultHeaderText(i);
                broker.Add(data);
            }
        }

        private static void CreateMultisiteServersRootDataObject(ObjectBroker broker)
        {
            if (!broker[typeof(MultisiteServersRootDataObject)].Exists())
            {
                var multisiteServersRootDataObject = new MultisiteServersRootDataObject();
                broker.Add(multisiteServersRootDataObject);
            }
        }

        private static void CreateMultisiteAccessTokenSettings(ObjectBroker broker)
        {
            // The settings object is initialized before it is added, so the broker never holds it
            // without its defaults.
            if (!broker[typeof(MultisiteAccessTokenSettingsDataObject)].Exists())
            {
                var accessTokenSettingsDataObject = new MultisiteAccessTokenSettingsDataObject();
                accessTokenSettingsDataObject.Initialize();
                broker.Add(accessTokenSettingsDataObject);
            }
        }
        #endregion
    }
}
