/*
 * An immutable record of a display name, an internal name and an integer interval; all three are
 * set once by the constructor and then only read.
 */
namespace ObjectRepository.Packages.RecordingSettings
{
    class ProfileParam
    {
        internal ProfileParam(string displayName, string internalName, int interval)
        {
            DisplayName = displayName;
            InternalName = internalName;
            Interval = interval;
        }

        internal string DisplayName { get; private set; }

        internal string InternalName { get; private set; }

        internal int Interval { get; private set; }
    }
}
