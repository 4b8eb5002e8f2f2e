using System.Resources;

namespace Ixdalin.Vms.Config.AlarmConfiguration.Resources
{
    /// <summary>
    /// Gap fill: the texts of the alarm option controls (table
    /// "Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources.resources" of this assembly).
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager Manager = new ResourceManager("Ixdalin.Vms.Config.AlarmConfiguration.Resources.Resources", typeof(Resources).Assembly);

        internal static string IDS_ITEM_NONE => Manager.GetString(nameof(IDS_ITEM_NONE));
        internal static string IDS_ITEM_VALUE_SCRIPT_NONE => Manager.GetString(nameof(IDS_ITEM_VALUE_SCRIPT_NONE));
        internal static string ForceWorkflowWithoutDoc => Manager.GetString(nameof(ForceWorkflowWithoutDoc));
        internal static string NoContent => Manager.GetString(nameof(NoContent));
        internal static string RecordOnlyDisabled => Manager.GetString(nameof(RecordOnlyDisabled));
        internal static string DurationExceeded => Manager.GetString(nameof(DurationExceeded));
        internal static string ColumnNotDefined => Manager.GetString(nameof(ColumnNotDefined));
        internal static string InvalidEmailSettings => Manager.GetString(nameof(InvalidEmailSettings));
        internal static string MaxPlaybackCameosRiched => Manager.GetString(nameof(MaxPlaybackCameosRiched));
    }
}
