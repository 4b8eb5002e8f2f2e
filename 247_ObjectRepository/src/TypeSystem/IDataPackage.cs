/*
 * Installs into a broker, upgrades to a major version, or reintegrates a branch, reporting the
 * resulting version.
 */
namespace ObjectRepository.TypeSystem;

public interface IDataPackage
{
	void Install(ObjectBroker broker);
	bool Upgrade(MigrationHelper helper, int newMajorVersion);
	bool ReintegrateBranch(MigrationHelper helper, int sourceMajorVersion, string sourceBranch, out int resultingVersion);
}
