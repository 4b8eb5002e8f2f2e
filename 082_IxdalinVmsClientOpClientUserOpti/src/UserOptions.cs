using Ixdalin.HostApplication.Api;

namespace Ixdalin.Vms.Client.OpClient.UserOptions.Imp
{
    /// <summary>
    /// The operator's options; they are kept in the "UserOptions" entry of the user preferences, which
    /// UserOptionsLoader loads into and saves from here.
    /// </summary>
    public class UserOptions
    {
        public UserPreferences UserPreferences { get; set; } = new UserPreferences();
    }
}
