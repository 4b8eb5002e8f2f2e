using Ixdalin.Controls.Toolkit;
using Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.Permissions;
using ObjectRepository;
using ObjectRepository.Packages.UserManagement;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Ixdalin.Vms.Client.ConfigClient.ConfigPermissions.Imp
{
    /// <summary>
    /// Gap fill: the permissions service of the config client (the object AreaServiceAccessor
    /// reaches through the service provider as IPermissionsService and IAreaService). It decides
    /// the areas of the WinForms pages from the config permissions directive of the signed-in
    /// user's group (areas shared with the WPF views are decided by WpfConfigPermissionService) and
    /// restricts the controls of restricted areas as they are added to a tracked form.
    /// </summary>
    public class PermissionsService : IPermissionsService, IAreaService
    {
        private readonly AreaService areaService = new AreaService();
        private readonly CurrentUserPermissionProvider permissionProvider;
        private readonly WpfConfigPermissionService wpfPermissionService;
        private readonly Dictionary<AreasEnum, PermissionsMappingEntry> mapping = new Dictionary<AreasEnum, PermissionsMappingEntry>();

        public PermissionsService(ObjectBroker broker)
        {
            permissionProvider = new CurrentUserPermissionProvider(broker);
            wpfPermissionService = new WpfConfigPermissionService(permissionProvider);
            IControlRestrictor restrictor = new DisableControlRestrictor();
            Map(restrictor, c => c.ChangeAlarmSettings, AreasEnum.AlarmOptions, AreasEnum.AlarmsConfiguration, AreasEnum.KeyLockSettings, AreasEnum.AREA_ALARM_EMAIL_CONTENT_CONFIGURATION);
            Map(restrictor, c => c.ChangeEventSettings, AreasEnum.EventConfig, AreasEnum.EventGridConfig, AreasEnum.EventSetting, AreasEnum.EventsDevices, AreasEnum.Scripts);
            Map(restrictor, c => c.ChangeCameraSettings, AreasEnum.CameraSettings, AreasEnum.CctvOverviewArea);
            Map(restrictor, c => c.ChangeRecordingQualitySettings, AreasEnum.RecordingSettings, AreasEnum.RecordingProfiles, AreasEnum.RecordingProfilesList);
            Map(restrictor, c => c.ConfigurePtzSettings, AreasEnum.DomeSettings);
            Map(restrictor, c => c.ChangeRecordingSchedules, AreasEnum.RecordingScheduleEdit, AreasEnum.RecordingScheduleTable);
            Map(restrictor, c => c.ChangeTaskSchedules, AreasEnum.TaskScheduleEdit, AreasEnum.TaskScheduleTable);
            Map(restrictor, c => c.ChangeDeviceProperties, AreasEnum.DeviceTreeArea, AreasEnum.DevicesEdit, AreasEnum.DeviceStatisticsArea, AreasEnum.Firmwareupdate);
            Map(restrictor, c => c.ChangeIpConfiguration, AreasEnum.IpPasswordArea);
            Map(restrictor, c => c.ShowOptions, AreasEnum.Options);
            Map(restrictor, c => c.ChangeSnmpSettings, AreasEnum.SnmpSettingsForm);
            Map(restrictor, c => c.ExportToCsvFile, AreasEnum.Reporting);
            areaService.ControlsAdded += OnControlsAdded;
        }

        private void Map(IControlRestrictor restrictor, Func<ConfigPermissionsDirectiveObject, bool> permission, params AreasEnum[] areas)
        {
            foreach (AreasEnum area in areas)
            {
                // A group without a permissions directive holds none of the mapped permissions.
                PermissionGetter getter = () =>
                {
                    ConfigPermissionsDirectiveObject caps = permissionProvider.RetrieveConfigPermissionsDirectiveObject();
                    return caps != null && permission(caps);
                };
                mapping[area] = new PermissionsMappingEntry(area, getter, restrictor);
            }
        }

        public bool IsRestricted(AreasEnum area)
        {
            if (mapping.TryGetValue(area, out PermissionsMappingEntry entry))
            {
                return !entry.PermissionGetter();
            }

            // NONE and the areas without a mapping here are decided like in the WPF views
            // (unlisted areas are allowed).
            return !wpfPermissionService.HasPermission(area.ToString());
        }

        public void RestrictMenu(AreasEnum area, Menu menu)
        {
            if (menu == null)
            {
                return;
            }

            RestrictItems(IsRestricted(area), menu.MenuItems);
        }

        private void RestrictItems(bool restricted, Menu.MenuItemCollection items)
        {
            foreach (MenuItem item in items)
            {
                // An item with its own area is decided by that area, also below it.
                bool itemRestricted = item is IAreaRestrictedControl areaItem && areaItem.Area != AreasEnum.NONE
                    ? IsRestricted(areaItem.Area)
                    : restricted;
                if (itemRestricted && item.MenuItems.Count == 0)
                {
                    item.Enabled = false;
                }

                RestrictItems(itemRestricted, item.MenuItems);
            }
        }

        public MenuProvider Decorate(AreasEnum area, MenuProvider menuProvider)
        {
            return new AreaMenuDecorator(area, menuProvider, this);
        }

        public MenuProvider2 Decorate(AreasEnum area, MenuProvider2 menuProvider)
        {
            return new AreaMenuDecorator2(area, menuProvider, this);
        }

        public IGridContextMenuBuilder Decorate(AreasEnum area, IGridContextMenuBuilder builder)
        {
            return new AreaGridMenuDecorator(area, builder, this);
        }

        public void SetArea(Control control, AreasEnum area)
        {
            areaService.SetArea(control, area);
        }

        public AreasEnum GetArea(Control c)
        {
            return areaService.GetArea(c);
        }

        public event EventHandler<ControlEventArgs> ControlsAdded
        {
            add { areaService.ControlsAdded += value; }
            remove { areaService.ControlsAdded -= value; }
        }

        private void OnControlsAdded(object sender, ControlEventArgs e)
        {
            AreasEnum area = areaService.GetArea(e.Control);
            if (mapping.TryGetValue(area, out PermissionsMappingEntry entry) && !entry.PermissionGetter())
            {
                entry.Restrictor.Restrict(e.Control);
            }
        }

        /// <summary>
        /// Disables the input controls of a restricted area. Containers and labels stay enabled, so
        /// that children registered to an unrestricted area (a cancel button) remain usable.
        /// </summary>
        private class DisableControlRestrictor : IControlRestrictor
        {
            public void Restrict(Control control)
            {
                if (control is Form || control is ContainerControl || control is Panel || control is GroupBox ||
                    control is TabControl || control is TabPage || control is Label)
                {
                    return;
                }

                control.Enabled = false;
            }
        }
    }
}
