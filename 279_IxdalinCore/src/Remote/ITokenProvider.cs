namespace Ixdalin.Core.Remote
{
    /// <summary>
    /// Gives this computer's token, from which its licence signature is shown.
    /// </summary>
    public interface ITokenProvider
    {
        byte[] GetToken();
    }
}
