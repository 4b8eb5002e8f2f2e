/*
 * Lifecycle contract for a hosted web service: a name and a description, plus start, stop, pause
 * and continue operations.
 */
namespace Ixdalin.Vms.Backend.Shared.WebServiceFramework
{
    public interface IGartevoWebService
    {
        string Name { get; }
        string Description {[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings", Justification = "Reviewed. Suppression is OK here.")] get; }

        void Start();

        void Stop();

        void Pause();

        void Continue();
    }
}
