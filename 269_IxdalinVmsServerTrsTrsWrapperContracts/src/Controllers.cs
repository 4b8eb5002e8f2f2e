namespace Ixdalin.Vms.Server.Trs.TrsWrapper.Contracts
{
    /// <summary>
    /// Pushes the server's initial configuration to a newly added TRS. The face recognition service holds it;
    /// no member of it is called in the code base.
    /// </summary>
    public interface ITrsInitialConfigurationController
    {
    }

    /// <summary>
    /// Sets up a TRS edge device (through the setup proxy). The face recognition service holds it; no member of it
    /// is called in the code base.
    /// </summary>
    public interface ITrsSetupController
    {
    }
}
