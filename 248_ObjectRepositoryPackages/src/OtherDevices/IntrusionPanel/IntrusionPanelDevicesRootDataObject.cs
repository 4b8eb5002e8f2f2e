/*
 * Declares the top-level node under which intrusion panels are kept as composite children;
 * OtherDevicesPackage adds it only when no object of this type exists yet.
 */
using System.Reflection;
using Ixdalin.Cctv.DeviceApi;
using ObjectRepository.Attributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Resources;
using ObjectRepository.TypeSystem;
namespace ObjectRepository.Packages.OtherDevices.IntrusionPanel
{
    [DataClass(typeof(OtherDevicesPackage))]
    [InstanceLimit(1)]
    public class IntrusionPanelDevicesRootDataObject : CoreDataObject
    {
        /// <summary>
        /// Gets the intrusion panels.
        /// </summary>
        [Child]
        [DataMember(typeof(IntrusionPanelDeviceDataObject), Binding.Composite)]
        public ValueCollection<IntrusionPanelDeviceDataObject> IntrusionPanels
        {
            get { return new ValueCollection<IntrusionPanelDeviceDataObject>(this[MethodInfo.GetCurrentMethod()], this); }
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName
        {
            // Always returns the resource name; a value given to the setter lands in _DisplayName,
            // which this getter never reads, so the initializer in Install does not change what is
            // shown.
            get { return Resources.Resources.IntrusionPanelRootName; }
            set { this._DisplayName = value; }
        }
    }
}
