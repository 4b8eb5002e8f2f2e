namespace Ixdalin.Vms.Config.VcsConfigHelper.Editor
{
    /// <summary>
    /// The device tree's editor of a VCS device's configuration manager. Only its type is named so far (113's page
    /// tells it apart while a device's network address changes); no part holds the editor itself yet.
    /// </summary>
    public abstract class VcsConfigManagerEditor
    {
    }
}
