namespace Ixdalin.HostApplication.Api
{
    /// <summary>
    /// A control that saves its layout in the user's preferences and restores it from them.
    /// </summary>
    public interface IUserPreferences
    {
        UserPreferences UserPreferences { get; set; }
    }
}
