namespace Ixdalin.Vms.SDK.ServerApi
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Hands out the current state events in portions: the first call starts the operation, each
    /// next call with its token fetches the following portion until IsOperationFinished.
    /// </summary>
    public interface ICurrentStateProvider
    {
        InitialEventsResult GetInitialEventsFirst();

        InitialEventsResult GetInitialEventsNext(Guid operationToken);
    }

    [Serializable]
    public class InitialEventsResult
    {
        public InitialEventsResult(IEnumerable<EventData> initialEvents, bool isOperationFinished, Guid operationToken)
        {
            this.InitialEvents = initialEvents;
            this.IsOperationFinished = isOperationFinished;
            this.OperationToken = operationToken;
        }

        public IEnumerable<EventData> InitialEvents { get; private set; }

        public bool IsOperationFinished { get; private set; }

        public Guid OperationToken { get; private set; }
    }
}
