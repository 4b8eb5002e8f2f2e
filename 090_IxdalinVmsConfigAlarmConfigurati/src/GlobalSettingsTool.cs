/*
 * A host application tool whose execution opens the alarm global settings by calling
 * OnGlobalSettings on the shared alarm control held by EntryPoint.
 */
using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Config.AlarmConfiguration
{
    class GlobalSettingsTool : Tool
    {
        public GlobalSettingsTool()
        {}

        #region Overrides of Tool

        /// <summary>
        /// Execute the tool
        /// </summary>
        public override void Execute()
        {
            EntryPoint.alarmCtrl.OnGlobalSettings();
        }

        #endregion
    }
}
