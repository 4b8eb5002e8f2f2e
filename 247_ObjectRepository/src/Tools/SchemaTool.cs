/*
 * Compares the packages known to the type system with the PackageInfo records stored in the
 * repository, then installs or upgrades them. IsUpgradeRequired and IsDatabaseCompatible only read
 * and decide. InstallSchema adds records and base data for packages not yet stored and then calls
 * UpgradeSchema. UpgradeSchema reintegrates older branches, runs major migrations one step at a
 * time and records minor or hash changes on the stored records. Packages are visited in the order
 * GetOrderedPackages returns, and the static IgnoreHigherPackageVersions flag turns some version
 * mismatches into log entries instead of exceptions.
 */
using System;
using System.Device.Location;
using log4net;
using log4net.Config;

namespace ObjectRepository.Tools
{
	public class SchemaTool
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(SchemaTool));

		private SchemaTool()
		{
		}

		/// <summary>
		/// When true, IsUpgradeRequired logs a stored version newer than the runtime one instead of
		/// throwing, and UpgradeSchema skips a major mismatch it cannot migrate.
		/// </summary>
		public static bool IgnoreHigherPackageVersions { get; set; }

		static SchemaTool()
		{
			IgnoreHigherPackageVersions = false;
		}

		/// <summary>
		/// Returns a value indicating whether an upgrade to the database is required.
		/// </summary>
		/// <param name="broker">The broker for issuing database calls.</param>
		/// <returns>A value indicating whether an upgrade to the database is required.</returns>
		public static bool IsUpgradeRequired(IObjectBroker broker)
		{
			bool updateRequired = false;

			// updateRequired can only turn true. The loop goes on so every package is checked, and
			// a later package can still throw.
			foreach (Type packageType in TypeSystem.TypeManager.GetOrderedPackages())
			{
				ObjectRepository.TypeSystem.MetaData.PackageInfo currentPackageInfo = new ObjectRepository.TypeSystem.MetaData.PackageInfo(packageType);

				ObjectRepository.TypeSystem.MetaData.PackageInfo storedPackageInfo = broker[typeof(ObjectRepository.TypeSystem.MetaData.PackageInfo)].Filter("PackageName", currentPackageInfo.PackageName).GetFirst() as ObjectRepository.TypeSystem.MetaData.PackageInfo;
				if (storedPackageInfo == null)
				{
					Logger.InfoFormat("Update required for {0}, because package has not been installed yet", currentPackageInfo.PackageName);
					updateRequired = true;
					continue;
				}

				// This mismatch is only logged; the decisions follow below.
				if (!(currentPackageInfo.IsBranchEquals(storedPackageInfo) && currentPackageInfo.MajorVersion == storedPackageInfo.MajorVersion &&
					  currentPackageInfo.MinorVersion == storedPackageInfo.MinorVersion))
				{
					Logger.InfoFormat("Version mismatch (major, minor or branch) for {0}. Stored: {1}, Runtime: {2}", currentPackageInfo.PackageName, storedPackageInfo.GetVersionInfo(), currentPackageInfo.GetVersionInfo());
				}

				// A lower runtime branch needs reintegration; a branch that is neither equal nor
				// lower is an error.
				if (currentPackageInfo.IsBranchLower(storedPackageInfo))
				{
					updateRequired = true;
				}
				else if (!currentPackageInfo.IsBranchEquals(storedPackageInfo))
				{
					throw new RepositoryException("The configuration " + storedPackageInfo.PackageName + " of the branch: " + storedPackageInfo.Branch + " has branch mismatch with runtime branch: " + currentPackageInfo.Branch);
				}

				// Version compares major first, then minor. Stored 2.3 against runtime 2.5 gives
				// -1 (upgrade required); stored 3.0 against runtime 2.9 gives 1 (the stored schema
				// is newer).
				Version storedVersion = new Version(storedPackageInfo.MajorVersion, storedPackageInfo.MinorVersion);
				Version currentVersion = new Version(currentPackageInfo.MajorVersion, currentPackageInfo.MinorVersion);

				int versioncompare = storedVersion.CompareTo(currentVersion);
				if (versioncompare < 0)
				{
					//	OBSOLETE version: convert schema to current implementation version
					updateRequired = true;
				}
				else if (versioncompare > 0)
				{
					//	NEWER version: ignore if requested
					string message = "The " + storedPackageInfo.PackageName + ": " + storedVersion.ToString() + " configuration has higher version number as the runtime package: " + currentVersion.ToString();
					if (IgnoreHigherPackageVersions)
					{
						Logger.Info(message);
					}
					else
						throw new RepositoryException(message);
				}
			}
			return updateRequired;
		}

		public static bool IsDatabaseCompatible(IObjectBroker broker)
		{
			using (broker.Transaction.Begin())
			{
				try
				{
					// Any RepositoryException from the check, such as a branch mismatch or a newer
					// stored version, is reported as incompatible.
					return !IsUpgradeRequired(broker);
				}
				catch (RepositoryException)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Installs the schema into the database
		/// </summary>
		/// <param name="broker">The broker for issuing database calls.</param>
		/// <returns>A value indicating whether the schema required to be installed.</returns>
		public static bool InstallSchema(ObjectBroker broker)
		{
			bool schemaInstalled = false;

			foreach (Type packageType in TypeSystem.TypeManager.GetOrderedPackages())
			{
				ObjectRepository.TypeSystem.MetaData.PackageInfo currentPackageInfo = new ObjectRepository.TypeSystem.MetaData.PackageInfo(packageType);

				ObjectRepository.TypeSystem.MetaData.PackageInfo storedPackageInfo = broker[typeof(ObjectRepository.TypeSystem.MetaData.PackageInfo)].Filter("PackageName", currentPackageInfo.PackageName).GetFirst() as ObjectRepository.TypeSystem.MetaData.PackageInfo;
				if (storedPackageInfo == null)
				{
					// Install packages that are not yet available
					broker.Add(currentPackageInfo);
					// The PackageInfo record is added before the package's own Install runs.
					InstallPackage(broker, packageType);

					schemaInstalled = true;
					continue;
				}
			}

			// Upgrades run after all installs and cover every package, whether or not anything was
			// installed.
			if (UpgradeSchema(broker))
				schemaInstalled = true;

			return schemaInstalled;
		}

		private static void InstallPackage(ObjectBroker broker, Type packageType)
		{
			// initialize the database content with base data
			if (packageType.GetInterface(typeof(ObjectRepository.TypeSystem.IDataPackage).Name) != null && !packageType.IsAbstract)
			{
				// Only non-abstract types implementing IDataPackage, matched by interface name,
				// reach this point; passing true allows a non-public parameterless constructor.
				ObjectRepository.TypeSystem.IDataPackage package = (ObjectRepository.TypeSystem.IDataPackage)Activator.CreateInstance(packageType, true);
				package.Install(broker);
			}
		}

		/// <summary>
		/// Upgrades the schema if necessary
		/// </summary>
		/// <param name="broker">The broker used to communicate with the repository</param>
		/// <returns>A value indicating whether schema upgrades were installed</returns>
		public static bool UpgradeSchema(ObjectBroker broker)
		{
			bool schemaInstalled = false;

			foreach (Type packageType in TypeSystem.TypeManager.GetOrderedPackages())
			{
				ObjectRepository.TypeSystem.MetaData.PackageInfo currentPackageInfo = new ObjectRepository.TypeSystem.MetaData.PackageInfo(packageType);

				ObjectRepository.TypeSystem.MetaData.PackageInfo storedPackageInfo = broker[typeof(ObjectRepository.TypeSystem.MetaData.PackageInfo)].Filter("PackageName", currentPackageInfo.PackageName).GetFirst() as ObjectRepository.TypeSystem.MetaData.PackageInfo;
				if (storedPackageInfo == null)
				{
					continue;
				}

				// Branch reintegration runs first and sets the stored major to the value the
				// package reports, so the major check below compares against that result.
				if (currentPackageInfo.IsBranchLower(storedPackageInfo))
				{
					int resultingCurrentMajor;
					if (!MigratePackageBranch(broker, packageType, currentPackageInfo, storedPackageInfo, out resultingCurrentMajor))
						throw new RepositoryException("branched package " + currentPackageInfo.PackageName + " of branch '" + storedPackageInfo.Branch +
													  " / major version: " + storedPackageInfo.MajorVersion + " can't be reeintegrated");
					// The stored record's fields are overwritten in place with the runtime values.
					storedPackageInfo.Branch = currentPackageInfo.Branch;
					storedPackageInfo.MajorVersion = resultingCurrentMajor;
					storedPackageInfo.MinorVersion = currentPackageInfo.MinorVersion;
					storedPackageInfo.PackageHash = currentPackageInfo.PackageHash;
					storedPackageInfo.TimeStamp = DateTime.Now;
				}

				if (currentPackageInfo.MajorVersion != storedPackageInfo.MajorVersion)
				{
					// Migration is tried only when the runtime major is higher. A lower runtime
					// major, or a migration that returns false, falls through to the mismatch
					// message.
					if (currentPackageInfo.MajorVersion > storedPackageInfo.MajorVersion && 
						MigratePackage(broker, packageType, storedPackageInfo.MajorVersion, currentPackageInfo.MajorVersion))
					{
						storedPackageInfo.Branch = currentPackageInfo.Branch;
						storedPackageInfo.MajorVersion = currentPackageInfo.MajorVersion;
						storedPackageInfo.MinorVersion = currentPackageInfo.MinorVersion;
						storedPackageInfo.PackageHash = currentPackageInfo.PackageHash;
						storedPackageInfo.TimeStamp = DateTime.Now;
						schemaInstalled = true;
						continue;
					}
					
					string message = "major version " + currentPackageInfo.MajorVersion +
					                 " for package: " + currentPackageInfo.PackageName + " does not match stored version: " + storedPackageInfo.MajorVersion;
					if (IgnoreHigherPackageVersions)
					{
						Logger.Info(message);
						continue;
					}

					throw new RepositoryException(message);
				}

				// The same minor with a different hash means the package content changed without a
				// version increase, which is rejected.
				if (currentPackageInfo.MinorVersion == storedPackageInfo.MinorVersion && !(currentPackageInfo.PackageHash == storedPackageInfo.PackageHash))
				{
					throw new RepositoryException("package " + currentPackageInfo.PackageName + " changed, but package version information did not increase!");
				}

				// Any remaining difference in hash or minor is recorded. For example, stored 4.1
				// and runtime 4.2 set the stored minor to 2 and copy the hash.
				if (currentPackageInfo.PackageHash != storedPackageInfo.PackageHash || currentPackageInfo.MinorVersion != storedPackageInfo.MinorVersion)
				{
					storedPackageInfo.TimeStamp = DateTime.Now;
					storedPackageInfo.PackageHash = currentPackageInfo.PackageHash;
					storedPackageInfo.MinorVersion = currentPackageInfo.MinorVersion;
					storedPackageInfo.Branch = currentPackageInfo.Branch;
					schemaInstalled = true;
				}
			}

			return schemaInstalled;
		}

		private static bool MigratePackageBranch(ObjectBroker broker, Type packageType, ObjectRepository.TypeSystem.MetaData.PackageInfo currentPackageInfo, ObjectRepository.TypeSystem.MetaData.PackageInfo storedPackageInfo, out int resultingVersion)
		{
			// -1 marks the major as unset; ReintegrateBranch must replace it, or the reintegration
			// counts as failed.
			resultingVersion = -1;

			ObjectRepository.TypeSystem.IDataPackage package = Activator.CreateInstance(packageType, true) as ObjectRepository.TypeSystem.IDataPackage;
			// A type that does not implement IDataPackage cannot be migrated, so false is
			// returned.
			if (package == null) return false;

			if (currentPackageInfo.IsBranchLower(storedPackageInfo))
			{
				ObjectRepository.TypeSystem.MigrationHelper helper = new ObjectRepository.TypeSystem.MigrationHelper(broker);
				if (!package.ReintegrateBranch(helper, storedPackageInfo.MajorVersion, storedPackageInfo.Branch, out resultingVersion))
					return false;

				if (resultingVersion == -1)
					throw new RepositoryException("reintegration of branch: " + storedPackageInfo.Branch + " failed, because major version was not set!");
			}

			return true;
		}

		private static bool MigratePackage(ObjectBroker broker, Type packageType, int storedVersion, int currentVersion)
		{
			ObjectRepository.TypeSystem.IDataPackage package = Activator.CreateInstance(packageType, true) as ObjectRepository.TypeSystem.IDataPackage;
			if (package == null) return false;

			// perform incremental upgrade
			for (int version = storedVersion; version < currentVersion; ++version)
			{
				// Upgrades run one major at a time, each with a new MigrationHelper. Going from
				// stored 2 to runtime 5 calls Upgrade for 3, 4 and 5 and stops at the first step
				// that returns false.
				ObjectRepository.TypeSystem.MigrationHelper helper = new ObjectRepository.TypeSystem.MigrationHelper(broker);

				if (!package.Upgrade(helper, version + 1))
					return false;
			}

			return true;
		}
	}
}
