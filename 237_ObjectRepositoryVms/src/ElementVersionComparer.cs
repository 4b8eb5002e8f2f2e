/*
 * Reports a configuration change when the current element version is neither the latest nor
 * exactly one below it.
 */
namespace ObjectRepository.Vms
{
    public static class ElementVersionComparer
    {
        public static bool ConfigurationHasChanged(Types.ElementVersion currentVersion, Types.ElementVersion latestVersion)
        {
            // Being one version behind still counts as unchanged: with latest 5, current 4 gives
            // false and current 3 gives true.
            return currentVersion != latestVersion && currentVersion != (latestVersion - 1);
        }
    }
}
