using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixdalin.Vms.Config.DeviceTree.Api
{
    /// <summary>
    /// An editor that filters its content with the page's filter box: it shows its own filter control there and
    /// keeps its recent filter texts.
    /// </summary>
    public interface IFilterableDeviceEditor
    {
        IList<string> RecentList { get; set; }

        Control FilterControl { get; }

        void StopFiltering();
    }

    /// <summary>An editor that is told when the configuration's activation has finished.</summary>
    public interface IActivationAwareDeviceEditor
    {
        void ConfigActivationFinished();
    }

    /// <summary>An editor that must stop a running action when it is left.</summary>
    public interface INeedsUnloadDeviceEditor
    {
        void StopAction();
    }
}
