namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>
    /// An object with a display name.
    /// </summary>
    public interface INamedObject
    {
        /// <summary>Gets or sets the display name.</summary>
        string DisplayName { get; set; }
    }
}
