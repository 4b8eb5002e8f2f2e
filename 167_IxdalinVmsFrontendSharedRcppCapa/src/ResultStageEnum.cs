/*
 * Names the stages under which AddStageCall files call outcomes in CallResult.
 */
namespace Ixdalin.Vms.Frontend.Shared.RcppCapabilities
{
    public enum ResultStageEnum
    {
        None,
        Decoder,
        Encoder,
        Codecs,
        TlsConnecction,
        RcppLogin
    }
}
