/*
 * Contract for a background web service that has a display name and description and can be started
 * and stopped.
 */
namespace Ixdalin.Vms.Backend.SnmpServer.WebServices
{
    public interface IGartevoWebService
    {
        #region Public properties (2)

        string Name { get; }

        string Description { get; }

        #endregion Public properties

        #region Public methods (2)

        void Start();

        void Stop();

        #endregion Public methods
    }
}
