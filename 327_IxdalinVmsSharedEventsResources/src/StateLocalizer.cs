namespace Ixdalin.Vms.Shared.EventsResources
{
    using Ixdalin.Vms.Frontend.OpClient.Communication;

    /// <summary>
    /// Shows state values to the user: the value's text from Resource.resx ("ServerConnectionState_" and the value's
    /// name), or the value's name where the resources hold none.
    /// </summary>
    public static class StateLocalizer
    {
        public static string GetServerConnectionStateLocalizedValue(ServerConnectionState serverConnectionState)
        {
            return Resource.ResourceManager.GetString("ServerConnectionState_" + serverConnectionState) ?? serverConnectionState.ToString();
        }
    }
}
