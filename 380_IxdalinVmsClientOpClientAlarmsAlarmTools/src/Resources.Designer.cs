namespace Ixdalin.Vms.Client.OpClient.Alarms.AlarmTools
{
    /// <summary>The texts of the alarm tools.</summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("Ixdalin.Vms.Client.OpClient.Alarms.AlarmTools.Resources", typeof(Resources).Assembly)); }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string AlarmLastsMessage => ResourceManager.GetString("AlarmLastsMessage", Culture);
    }
}
