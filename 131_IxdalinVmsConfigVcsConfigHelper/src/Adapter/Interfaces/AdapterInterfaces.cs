using System;
using System.Collections;
using Ixdalin.HostApplication.Api;
using ObjectRepository;
using ObjectRepository.Packages.Nvr;

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces
{
    /// <summary>Gap fill: the adapter between a device editor and the device configuration control.</summary>
    public interface IVcsConfigManagerAdapter
    {
        event EventHandler ShowVcsControl;
        event EventHandler ShowWaitControl;
        event EventHandler ShowErrorControl;

        EditorActionResult ShowPage(IList vcsDeviceList);

        void ClosePage();
    }

    /// <summary>Gap fill: reports that the configuration control changed the configuration.</summary>
    public interface IUpdatable
    {
        event EventHandler<UpdateEventArgs> Update;
    }

    /// <summary>Gap fill: what a configuration control change did to the configuration.</summary>
    public enum DataChangedAction
    {
        None,
        DataObjectsModified,
    }

    /// <summary>Gap fill: picks the page of the configuration control that shows a device.</summary>
    public interface IPageSelectorFactory
    {
        PageSelector.IPageSelector GetPageSelector(bool connectIfRequired, DataObject device, BaseVrmDataObject parentVrm, ref BaseVrmDataObject lastConnectedVrm);
    }

    /// <summary>Gap fill: connects the configuration control to a device's recorder (VRM) when needed.</summary>
    public interface IVrmConnector
    {
        bool ConnectToVrmIfRequired(DataObject initiatorDataObject, BaseVrmDataObject parentVrm, ref BaseVrmDataObject lastConnectedVrm);
    }

    /// <summary>Gap fill: follows the control's iSCSI set-ups of a device (basic set-up, clearing its targets).</summary>
    public interface IIscsiLunRescanner
    {
        void OnBasicSetup(DataObject device, bool active);

        void OnClearTargets(DataObject device, bool active);
    }
}

namespace Ixdalin.Vms.Config.VcsConfigHelper.Adapter.Interfaces.PageSelector
{
    /// <summary>Gap fill: shows the page of the given devices; true when a connection was started.</summary>
    public interface IPageSelector
    {
        bool SelectPage(string[] connectionStrings);
    }
}

namespace Ixdalin.Vms.Config.VcsConfigHelper
{
    /// <summary>Gap fill: gives the device configuration control.</summary>
    public interface IConfigControlProvider
    {
        Ixdalin.StoreManagerUI.IConfigControl GetConfigControl();
    }
}
