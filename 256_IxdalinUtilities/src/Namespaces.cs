// Callers name these namespaces in using directives (Ixdalin.Utilities.DataStructures in
// SystemSettingsDataObject, .Diagnostics in UpdateFirmwareDialog, .DotNet.Platform in
// VrmSubdeviceRepositoryAdapter, .Extensions in RecordingSettingsPackage) without using a type of
// them; a namespace exists only through a type, so each gets an internal marker.

namespace Ixdalin.Utilities.DataStructures
{
    internal static class NamespaceMarker
    {
    }
}

namespace Ixdalin.Utilities.Diagnostics
{
    internal static class NamespaceMarker
    {
    }
}

namespace Ixdalin.Utilities.DotNet.Platform
{
    internal static class NamespaceMarker
    {
    }
}

namespace Ixdalin.Utilities.Extensions
{
    internal static class NamespaceMarker
    {
    }
}
