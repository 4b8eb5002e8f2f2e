/*
 * Carries a connection status together with an optional server certificate, both set only through
 * the constructors.
 */
namespace Ixdalin.Vms.Frontend.ConfigClient.Common.If.Interfaces.AddEditDialog
{
  public class TrsConnectResult
  {
    /// <summary>
    /// Status-only form, so ServerCertificate stays null.
    /// </summary>
    public TrsConnectResult(TrsConnectStatus state)
      : this(state, null)
    {
    }

    public TrsConnectResult(TrsConnectStatus state, byte[] serverCertificate)
    {
      this.State = state;
      this.ServerCertificate = serverCertificate;
    }

    public byte[] ServerCertificate { get; private set; }

    public TrsConnectStatus State { get; private set; }
  }
}
