using ObjectRepository;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Devices;
using ObjectRepository.TypeSystem;


namespace ObjectRepository.Packages.Smtp
{
    /// <summary>
    /// This class represents the <see cref="IDataPackage"/> that can be installed in a <see cref="ObjectStorage"/>.
    /// It allows the user to define an Object SMTP server.
    /// </summary>
	[DataPackage(MajorVersion = 2, MinorVersion = 0)]
    public class SmtpPackage : IDataPackage
    {
        public SmtpPackage()
        {
        }
        #region IDataPackage implementation

		/// <summary>
		/// Installs package specific indices and roots in the database.
		/// </summary>
		/// <remarks>
		/// This method has to install the root object needed by the package, 
		/// as well as indices needed to retrieve these root objects. To keep track
		/// of the installation, it must increment the major revision by one. 
		/// Revisions are stored in the central registry.
		/// </remarks>
		/// <param name="broker">
		/// An ObjectBroker, that can be used to access root objects and the registry.
		/// </param>
		public void Install(ObjectBroker broker)
        {
            //No migration here,
        }

		/// <summary>
		/// Handles the schema upgrade for one major version only. Returns true when this package
		/// migrated the given version and false for every other version, so callers can tell
		/// whether any work was done.
		/// </summary>
		public bool Upgrade(MigrationHelper helper, int majorVersion)
		{
			// Version 2 is the version declared by the DataPackage attribute on this class, so
			// this branch runs when stored data moves to it.
			if (majorVersion == 2)
			{
				// Walks every stored SMTP device found through the broker. If none exist, the loop
				// does nothing and the method still returns true.
				foreach (SmtpDeviceDataObject s in helper.Broker[typeof(SmtpDeviceDataObject)])
				{					
					// Overwrites every stored sender address with the default, including addresses
					// that users had entered themselves. The other stored settings are left as
					// they were.
					s.SmtpSenderAddress = SmtpDeviceDataObject.DEFAULT_SMTP_SENDER_ADDRESS;
				}
				return true;
			}
			return false;
		}

        /// <summary>
		/// Reintegrates a different branch of an object.
		/// </summary>
		/// <param name="helper">
		/// The migration helper, that guides the reintegration process.
		/// </param>
		/// <param name="newMajorVersion">
		/// The object versions the migration should be performed for.
		/// </param>
		/// <param name="sourceBranch">
		/// The information about source and target branch.
		/// </param>
		/// <param name="resultingVersion">
		/// The object version that results from the migration process.
		/// </param>
		/// <returns>
		/// True, if the branch is migrated successfully, false otherwise.
		/// </returns>
		/// <remarks>
		/// No conflicts can occur during reintegration. In case of a bug or a data corruption situation
		/// unresolved conflicts get resolved implicitly. Corrupt branches should be ignored by this method.
		/// The client is responsible for invoking <c>helper.RetireBranch</c> to ensure that the corrupt 
		/// branch doesn't occur ever again.
		/// <note>
		/// Even branches that are strictly newer than the root should be considered. There may be situations
		/// in which a data corruption or programming error was fixed by a third party.
		/// </note>
		/// 
		/// When reintegrating a branch, the newer branch is considered as implicitly resolving and the older is
		/// implicitly resolved.
		/// 
		/// Do not propagate object versions, which are already reintegrated! This can happen e.g. if the root is migrated by another 
		/// package that depends on the current one, because DataPackage dependencies does not include strict ordering between packages.
		/// Hence, before doing any actual migration, it should be checked, whether the newer version is already part of the root.
		/// </remarks>
		public bool ReintegrateBranch(MigrationHelper helper, int newMajorVersion, string sourceBranch, out int resultingVersion)
		{
			// Leaves the out value at -1 and returns false for every branch, so a reintegration
			// through this package is always reported as failed.
			resultingVersion = -1; //Mark as error as default
			return false;
		}
        #endregion
    }
}
