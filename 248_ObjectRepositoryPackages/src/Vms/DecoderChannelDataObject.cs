/*
 * Defines a stored decoder channel whose property values live in the object's indexer, keyed by
 * the accessor method that reads or writes them; enums go in as int and are cast back on read. The
 * setters for LogicalNumber0, 2, 3 and 4 go through one helper that keeps the UsedLogicalNumbers
 * list in step with the values assigned. The pane helpers search the Panes collection by pane
 * index or by logical number and fall back to null, -1 or 0 when nothing matches. The explicit
 * IDecoderChannel members expose the parent object as the decoder, and this object's Id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Ixdalin.Vms.Shared.Infrastructure.Services;
using ObjectRepository.TypeSystem;
using ObjectRepository.TypeSystem.DataAttributes;
using ObjectRepository.Packages.Core;
using ObjectRepository.Packages.Video;

namespace ObjectRepository.Packages.Vms
{
    /// <summary>
    /// LEGACY: The video input/output of a decoder.
    /// </summary>
    [AuditTrailClass(DomainCategory.Devices, "DeviceType_Monitors")]
    [DataClass(typeof(VmsPackage),SecurityCheck = Secured.Read)]
    public class DecoderChannelDataObject : MonitorDataObject, IAssignable, IAnalogMonitor, IDecoderChannel
    {
        [DataMember]
        public AssignmentState AssignmentState
        {
            // The value is stored as an int, so it is unboxed to int first and then cast to the
            // enum; casting the boxed value straight to AssignmentState would fail.
            get { return (AssignmentState) ((int) this[MethodInfo.GetCurrentMethod()]); }
            set { this[MethodInfo.GetCurrentMethod()] = (int) value; }
        }

        [DataMember]
        public bool IsQuadViewDevice
        {
            get { return (bool) this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(DecoderLayoutDataObject), Binding.Composite)]
        public ValueCollection<DecoderLayoutDataObject> SupportedLayouts
        {
            get { return new ValueCollection<DecoderLayoutDataObject>(this[MethodInfo.GetCurrentMethod()]); }
        }

        /// <summary>
        /// Definition of the display layout.
        /// </summary>
        [DataMember(typeof(DecoderPaneDataObject), Binding.Composite)]
        public ValueCollection<DecoderPaneDataObject> Panes
        {
            get { return new ValueCollection<DecoderPaneDataObject>(this[MethodInfo.GetCurrentMethod()]); }
        }

        [DataMember]
        public DecoderLayoutDataObject InitialLayout
        {
            get { return (DecoderLayoutDataObject)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember(typeof(int))]
        [Unique(Instant = false)]
        internal IValueList UsedLogicalNumbers
        {
            // Holds every nonzero logical number currently assigned through UpdateLogicalNumber.
            // It is read by casting to ValueList, so the stored value must be that type.
            get { return (ValueList)this[MethodInfo.GetCurrentMethod()]; }
        }

        // see PScrDecSys Task.cpp: CreateTaskQuadView
        public const int UnusedLogicalNumber = 0;


        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise it registers the new number, stores
        /// it, and then drops the old one. For example, going from 5 to 7 adds 7, stores 7 and
        /// removes 5. Going from 5 to 0 adds nothing and removes 5. Going from 0 to 3 adds 3 and
        /// removes nothing.
        /// </summary>
        private void UpdateLogicalNumber(System.Reflection.MethodBase method, int newValue)
        {
            int oldValue = (int)this[method];
            if (oldValue != newValue)
            {
                var used = UsedLogicalNumbers;

                // Zero marks an unassigned slot, so it is never tracked as used.
                if (newValue != UnusedLogicalNumber)
                {
                    used.Add(newValue);
                }

                this[method] = newValue;

                // The Contains check skips the removal when the old number was never recorded, for
                // example a value stored without passing through this helper.
                if ((oldValue != UnusedLogicalNumber) && used.Contains(oldValue))
                {
                    used.Remove(oldValue);
                }
            }
        }

        // see PScrDecSys Task.cpp: CreateTaskQuadView
        [DataMember]
        public int LogicalNumber0
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { UpdateLogicalNumber(MethodInfo.GetCurrentMethod(), value); }
        }
        /// <summary>
        /// LogicalNumber1 has no DataMember of its own. It reads and writes LogicalNumber0, so both
        /// names share one stored value and the same used-number bookkeeping.
        /// </summary>
        public int LogicalNumber1
        {
            get { return LogicalNumber0; }
            set { LogicalNumber0 = value; }
        }
        [DataMember]
        public int LogicalNumber2
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { UpdateLogicalNumber(MethodInfo.GetCurrentMethod(), value); }
        }
        [DataMember]
        public int LogicalNumber3
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { UpdateLogicalNumber(MethodInfo.GetCurrentMethod(), value); }
        }
        [DataMember]
        public int LogicalNumber4
        {
            get { return (int) this[MethodInfo.GetCurrentMethod()]; }
            set { UpdateLogicalNumber(MethodInfo.GetCurrentMethod(), value); }
        }

        [DataMember]
        public bool DisplayOsdOnBottom
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool DisplayOsdCameraNameInLiveMode
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public bool DisplayOsdCameraNrInLiveMode
        {
            get { return (bool)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Guid StartupCamera
        {
            get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Guid StartupCamera2
        {
            get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Guid StartupCamera3
        {
            get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        [DataMember]
        public Guid StartupCamera4
        {
            get { return (Guid)this[MethodInfo.GetCurrentMethod()]; }
            set { this[MethodInfo.GetCurrentMethod()] = value; }
        }

        public DecoderPaneDataObject GetPane(int index)
        {
            var panes = Panes;
            // Returns the first pane whose Index matches, or null when there is none or Panes is
            // null.
            return (panes != null) ? panes.FirstOrDefault(p => p.Index == index) : null;
        }

        public bool HasNumber(int logicalNumber)
        {
            return GetPaneIndex(logicalNumber) > -1;
        }

        /// <summary>
        /// Returns the Index of the first pane carrying this logical number, or -1 when none
        /// matches. For example, with panes at indexes 0 and 1 holding numbers 3 and 8,
        /// GetPaneIndex(8) is 1, GetPaneIndex(4) is -1, and HasNumber(4) is false.
        /// </summary>
        public int GetPaneIndex(int logicalNumber)
        {
            var panes = Panes;
            return ((panes != null)
                ? panes.FirstOrDefault(p => p.LogicalNumber == logicalNumber)?.Index
                : null) ?? -1;
        }

        public int GetLogicalNumber(int paneIndex)
        {
            // A missing pane yields 0, the same value as UnusedLogicalNumber.
            return GetPane(paneIndex)?.LogicalNumber ?? 0;
        }

        #region IDecoderChannel

        IDecoder IDecoderChannel.Decoder
        {
            // This is null when the parent is not an IDecoder, because of the as cast.
            get { return Parent as IDecoder; }
        }

        Guid IDecoderChannel.ID
        {
            get { return Id; }
        }

        #endregion
    }
}
