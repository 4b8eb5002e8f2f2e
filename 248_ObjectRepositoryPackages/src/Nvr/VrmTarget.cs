/*
 * Represents an iSCSI target that holds its LUNs as a composite child collection and exposes them,
 * with its index, through the device API's target interface.
 */
namespace ObjectRepository.Packages.Nvr
{
    using System.Collections.Generic;
    using System.Reflection;

    using Ixdalin.Cctv.DeviceApi.Storage;

    using global::ObjectRepository.Packages.Core;
    using global::ObjectRepository.Packages.Devices;
    using global::ObjectRepository.TypeSystem;
    using global::ObjectRepository.TypeSystem.DataAttributes;

    /// <summary>
    /// DataObject representing an iSCSI target.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Target", new[] { ContextType.RecorderPageId }, new[] { ContextType.RecorderPageId, ContextType.RecorderPageId })]
    public class VrmTarget : CompositeDeviceDataObject, ITarget
    {
        protected VrmTarget()
        {
        }

        // The display name is the bare index text, so index 2 gives "2"; unlike the LUN, later
        // changes to Index do not update it.
        public VrmTarget(int index)
        {
            this.Index = index;
            this._DisplayName = index.ToString();
        }

        /// <summary>
        ///   Gets or sets the index of the target.
        /// </summary>
        /// <value>The target index.</value>
        [DataMember]
        public int Index
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
            }
        }

        [DataMember(typeof(VrmLune), Binding.Composite)]
        public ValueCollection<VrmLune> Lunes
        {
            get
            {
                // Each read wraps the stored value in a new ValueCollection owned by this target.
                return new ValueCollection<VrmLune>(this[MethodBase.GetCurrentMethod()], this);
            }
        }

        #region Implementation of ITarget

        int ITarget.Index
        {
            get
            {
                return this.Index;
            }
        }

        IEnumerable<ILun> ITarget.Luns
        {
            get
            {
                // An iterator: the LUN collection is read only when the sequence is enumerated,
                // and each VrmLune is yielded as an ILun.
                foreach (var vrmLun in this.Lunes)
                {
                    yield return vrmLun;
                }
            }
        }

        #endregion
    }
}
