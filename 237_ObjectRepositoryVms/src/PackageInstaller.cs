namespace ObjectRepository.Vms
{
    /// <summary>
    /// Resets, upgrades, reloads and installs in that order, so each step works on a broker built
    /// after the previous step changed storage.
    /// </summary>
    internal class PackageInstaller : IPackageInstaller
    {
        void IPackageInstaller.InstallPackages()
		{
            // a fresh new broker is needed to reset all caches
            ObjectRepositoryAccess.Reset();

            // update database first
            bool schemaUpdated = ObjectRepositoryAccess.UpgradeDatabase(ObjectRepositoryAccess.LocalDatabaseManager.StorageManager);

            // A fresh broker needed again
            ObjectRepositoryAccess.Invalidate();

            // now install new packages
            ObjectRepositoryAccess.InstallPackages();

            // Commit the transaction if we have loaded a pre 5.5 database or the Transaction.IsDirty flag is true
            // it is really important to commit the transaction for pre 5.5 databases, a auto commit is done for 5.0 protocol only
            // we have to set the new config version then
            if (ObjectRepositoryAccess.Latest.Transaction.IsDirty | schemaUpdated)
            {
                ObjectRepositoryAccess.Commit();
                ObjectRepositoryAccess.SetCurrentConfig("SYSTEM", MigrationHelper.GetLatestLabel().Version);
            }
		}
    }
}
