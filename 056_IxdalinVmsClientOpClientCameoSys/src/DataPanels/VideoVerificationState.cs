namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoSpace.DataPanels
{
    /// <summary>The state of an access video verification (a person asking for access at a door).</summary>
    public enum VideoVerificationState
    {
        None,
    }
}
