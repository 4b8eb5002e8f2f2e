/*
 * Declares delegate invocation in asynchronous Begin/End pairs and synchronous forms, plus a
 * progress display factory, extending IDisplayUserMessage.
 */
using System;

namespace Ixdalin.Vms.Frontend.ConfigCollector
{
    public interface IUiServices : IDisplayUserMessage
    {
        IAsyncResult BeginInvoke(Delegate method);
        IAsyncResult BeginInvoke(Delegate method, object[] args);
        /// <summary>
        /// Takes an IAsyncResult returned by BeginInvoke and returns an object.
        /// </summary>
        object EndInvoke(IAsyncResult asyncResult);

        object Invoke (Delegate method);
        object Invoke (Delegate method, object[] args);

        // display ui objects supporting this interface
        IDisplayProgressUi CreateDisplayProgressUi ();
    }
}
