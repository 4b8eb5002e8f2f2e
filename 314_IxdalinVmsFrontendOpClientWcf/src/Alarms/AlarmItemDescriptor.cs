using System;

namespace Ixdalin.Vms.Frontend.OpClient.Wcf.Alarms
{
    /// <summary>
    /// The alarm settings of an alarm item: title, priority, colour, the triggering device and state,
    /// the sound, the workflow document, and whether it only records.
    /// </summary>
    public class AlarmItemDescriptor
    {
        public string Title { get; set; }

        public int Priority { get; set; }

        public int ColorArgb { get; set; }

        public bool IsRecordOnly { get; set; }

        public Guid TriggeringDeviceId { get; set; }

        public string TriggeringDeviceName { get; set; }

        public string TriggeringStateEventValue { get; set; }

        public Guid MediaResourceId { get; set; }

        public Guid IdOfWorkflowDocument { get; set; }
    }
}
