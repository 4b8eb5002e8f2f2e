namespace Ixdalin.Vms.Shared.CameoSystem.CameoContent
{
    /// <summary>
    /// ICameoDisplayable Interface
    /// should be implemented by any Item, displayable on a cameo.
    /// </summary>
    public interface ICameoDisplayable
    {
        #region Public Methods

        /// <summary>
        /// The ID of this Object
        /// </summary>
        System.Guid ID { get; }

        #endregion Public Methods
    }
}
