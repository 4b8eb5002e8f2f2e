/*
 * Describes an Allegiant matrix output as a monitor with one pane. Its matrix-output queries work
 * on GartevoLogicalNumber alone. The encoder camera it stores is exposed again through
 * AssignedEncoderCamera, and the output usage is stored as an int in the base indexer.
 */
namespace ObjectRepository.Packages.Allegiant
{
    using System;
    using System.Reflection;

    using ObjectRepository.Packages.Video;
    using ObjectRepository.Packages.Vms;
    using ObjectRepository.TypeSystem;

    [DataClass(typeof(AllegiantPackage), SecurityCheck = Secured.None)]
    public class AllegiantMonitorDataObject : MonitorDataObject, IMatrixOutput, IAnalogMonitor
    {
        [DataMember]
        [Unique]
        public int LogicalNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        [Unique]
        public int GartevoLogicalNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        [Unique]
        public int PhysicalNumber
        {
            get => (int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public CameraDataObject AllegiantAssignedEncoder
        {
            get => (CameraDataObject)(DataObject)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = value;
        }

        [DataMember]
        public Usage AllegiantOutputUsage
        {
            get => (Usage)(int)this[MethodBase.GetCurrentMethod()];
            set => this[MethodBase.GetCurrentMethod()] = (int)value;
        }

        /// <summary>
        /// Read-only alias for AllegiantAssignedEncoder.
        /// </summary>
        public CameraDataObject AssignedEncoderCamera
        {
            get => AllegiantAssignedEncoder;
        }

        /// <summary>
        /// Only GartevoLogicalNumber is compared; LogicalNumber and PhysicalNumber play no part.
        /// </summary>
        public bool HasNumber(int logicalNumber)
        {
            return logicalNumber == GartevoLogicalNumber;
        }

        /// <summary>
        /// There is a single pane, so a matching number gives pane 0 and any other number gives -1.
        /// With GartevoLogicalNumber 12, GetPaneIndex(12) is 0 and GetPaneIndex(5) is -1.
        /// </summary>
        public int GetPaneIndex(int logicalNumber)
        {
            if (!HasNumber(logicalNumber))
                return -1;
            return 0;
        }

        /// <summary>
        /// Only quad 0 exists; any other quad, such as 1, returns 0 rather than a stored number.
        /// </summary>
        public int GetLogicalNumber(int quad)
        {
            if (quad != 0)
                return 0;
            return GartevoLogicalNumber;
        }

        public void SetLogicalNumber(int logicalNumber)
        {
            // Zero is accepted; a negative value throws before GartevoLogicalNumber is changed.
            if (logicalNumber < 0)
                throw new Exception("logicalNumber must be greater than -1");
            GartevoLogicalNumber = logicalNumber;
        }

        /// <summary>
        /// Matches the single pane that GetPaneIndex and GetLogicalNumber assume.
        /// </summary>
        public int PanesCount => 1;
    }
}
