namespace Ixdalin.Vms.Client.OpClient.CameoSystem.CameoService
{
    using System.Linq;

    using Ixdalin.IoCServiceProvider;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Displayables;
    using Ixdalin.Vms.Client.OpClient.CameoSystem.CameoContent.Support;

    /// <summary>
    /// "LiveCameoContentFactory" of the wiring: the live content of a displayable (a live pane's, a map's preview), made
    /// by the first of the wired content services named (separated by ';') that works with it, with the service's
    /// stream connected; null where none works with it. The services are looked up by name when a content is asked
    /// for, since some of them take this factory themselves.
    /// </summary>
    public class LiveCameoContentFactory : ICameoContentFactory
    {
        private readonly string[] contentServiceNames;

        public LiveCameoContentFactory(string contentServiceNames)
        {
            this.contentServiceNames = contentServiceNames.Split(';').Select(name => name.Trim()).ToArray();
        }

        public ICameoContent CreateCameoContent(ICameoDisplayable displayable)
        {
            foreach (string name in contentServiceNames)
            {
                var service = ServiceProvider.GetObject<CameoContentServiceBase>(name);
                if (service.WorksWith(displayable))
                {
                    ICameoContentStream stream = service.CreateStream(displayable);
                    ICameoContent content = service.CreateContent(displayable);
                    service.ConnectStream(content, stream);
                    return content;
                }
            }

            return null;
        }
    }
}
