/*
 * Represents one logical unit inside a target, with a stored index and capacity plus
 * formatting-status values kept in ordinary fields. Setting the index also rewrites the display
 * name, and GetFormatState turns a formatting state into localized text.
 */
namespace ObjectRepository.Packages.Nvr
{
    using System.Reflection;

    using global::ObjectRepository.Packages.Devices;
    using global::ObjectRepository.Packages.Resources;
    using global::ObjectRepository.TypeSystem;
    using global::ObjectRepository.TypeSystem.DataAttributes;

    /// <summary>
    /// DataObject representing an iSCSI LUN.
    /// </summary>
    [DataClass(typeof(NvrPackage))]
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Lun", new[] { ContextType.RecorderPageId }, new[] { ContextType.RecorderPageId, ContextType.RecorderPageId })]
    public class VrmLune : CompositeDeviceDataObject, Ixdalin.Cctv.DeviceApi.Storage.ILun
    {
        private FormattingState formattingState;

        private int progress;

        // Unlike the public constructor, this leaves Index, and so the display name, unset.
        protected VrmLune()
        {
        }

        // Goes through the Index setter, so the display name is set as well; index 4 gives "Lun
        // 4".
        public VrmLune(int index)
        {
            this.Index = index;
        }

        /// <summary>
        ///   Gets or sets the index of the LUN.
        /// </summary>
        /// <value>The LUN index.</value>
        /// <remarks>
        ///   Setting the index also sets the display name.
        /// </remarks>
        [DataMember]
        [AuditTrailMember(DomainType.None, "Number", IncludeMode.Always)]
        public int Index
        {
            get
            {
                return (int)this[MethodBase.GetCurrentMethod()];
            }
            set
            {
                this[MethodBase.GetCurrentMethod()] = value;
                // Runs after the stored value is written, so the name always follows the last
                // index set: setting 0 then 7 leaves "Lun 7".
                this._DisplayName = "Lun " + value;
            }
        }

        /// <summary>
        ///   Gets or sets the capacity.
        /// </summary>
        /// <value>The capacity.</value>
        [DataMember]
        public int Capacity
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

        // This and the following status members carry no DataMember attribute and are held in a
        // field or auto-property instead of the base indexer.
        public FormattingState FormattingState
        {
            get
            {
                return this.formattingState;
            }
            set
            {
                this.formattingState = value;
            }
        }

        public bool LargeLunFlag { get; set; }

        public uint LunSizeGb { get; set; }

        public bool FormatRunning { get; set; }

        public int Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                this.progress = value;
            }
        }

        // Maps each of the three known states to its resource text; any other value, including one
        // cast from an undefined number, yields the unknown-state text.
        public static string GetFormatState(FormattingState formattingState)
        {
            switch (formattingState)
            {
                case FormattingState.Unformatted:
                    return Resources.FormattingStateUnformatted;

                case FormattingState.Formatting:
                    return Resources.FormattingStateFormatting;

                case FormattingState.Formatted:
                    return Resources.FormattingStateFormatted;

                default:
                    return Resources.FormattingStateUnknown;
            }
        }
    }
}
