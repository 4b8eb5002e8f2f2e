using System;

namespace Ixdalin.Vms.Core.TaskRegistryInterface
{
    /// <summary>
    /// Identity of the task types registered in the task registry.
    /// </summary>
    public static class Constants
    {
        /// <summary>Task type of video exports (the one task type a task activity monitor device is installed for).</summary>
        public static readonly Guid VideoExportTaskTypeId = new Guid("0becc0ef-1591-49c5-85e2-46aa8b9dcdc6");

        public const string VideoExportTaskTypeName = "VideoExport";
    }
}
