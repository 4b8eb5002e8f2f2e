using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ixdalin.HostApplication.GuiHost
{
    /// <summary>
    /// A function call.
    /// </summary>
    /// <returns>The result of the function call.</returns>
    public delegate object AnonymousFunctionCall();

    /// <summary>
    /// A procedure call.
    /// </summary>
    public delegate void AnonymousMethodCall();

    /// <summary>
    /// A service that invokes methods in the application's main thread.
    /// </summary>
    public interface IInvokationService : ISynchronizeInvoke
    {
        /// <summary>
        /// Invokes the specified <see cref="AnonymousMethodCall"/>. It is guaranteed
        /// that this delegate is not called before <paramref name="call" /> has finished.
        /// </summary>
        /// <param name="call"></param>
        void Invoke(AnonymousMethodCall call);
        
        /// <summary>
        /// Invokes the specified <see cref="AnonymousFunctionCall"/> and returns
        /// the return value of the function call. It is guaranteed that this delegate is not 
        /// called before <paramref name="call" /> has finished.
        /// </summary>
        /// <param name="call"></param>
        /// <returns></returns>
        object Invoke(AnonymousFunctionCall call);

        /// <summary>
        /// Asynchronously executes the specified <see cref="AnonymousMethodCall"/>. It is not guaranteed
        /// that this delegate is called before <paramref name="call" /> has finished.
        /// </summary>
        /// <param name="call"></param>
        /// <returns></returns>
        IAsyncResult BeginInvoke(AnonymousMethodCall call);

        /// <summary>
        /// Tries to invoke the method asynchronously and proceeds working
        /// if the method cannot be invoked within some predefined timeframe.                                 
        /// </summary>
        /// <param name="call">The call to be executed.</param>
        void TryBeginInvoke(AnonymousMethodCall call);
    }
}
