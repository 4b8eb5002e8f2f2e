/*
 * Creates the search service object for WCF requests, giving each new instance a search controller
 * made for the current session id. On release, that controller is released by the same session id,
 * and the instance is then disposed if it can be.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Ixdalin.Vms.Backend.Shared.AdapterWebInterface;
using Ixdalin.Vms.Shared.AdditionalData.Support.SearchController;

namespace Ixdalin.Vms.Backend.AdditionalData.SearchAdapter;

internal class RecordingSearchServiceInstanceProvider(
    ISearchControllerProvider<RecordingSearchParameter> searchControllerFactory) : IInstanceProvider
{
    private readonly ISearchControllerProvider<RecordingSearchParameter> searchControllerProvider =
        searchControllerFactory;

    public object GetInstance(InstanceContext instanceContext)
    {
        // The message is ignored, so both overloads build instances the same way.
        return GetInstance(instanceContext, null);
    }

    public object GetInstance(InstanceContext instanceContext, Message message)
    {
        // Needs an active operation context.
        return new RecordingSearchService(
            this.searchControllerProvider.CreateSearchController(OperationContext.Current.SessionId));
    }

    public void ReleaseInstance(InstanceContext instanceContext, object instance)
    {
        if (instance is RecordingSearchService recordingSearchService)
        {
            // Releases the controller before disposal.
            this.searchControllerProvider.ReleaseSearchController(recordingSearchService.SessionId);
        }

        if (instance is IDisposable disposable)
        {
            disposable.Dispose();
        }
    }
}
