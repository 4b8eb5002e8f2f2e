#region Using Directives

using Ixdalin.Utilities;
using log4net;
using ObjectRepository.Vms;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using ObjectRepository.Storage;

#endregion

namespace ObjectRepository.Vms
{
    // There must be exactly one class inheriting Ixdalin.RuntimeExtension.EntryPoint in the runtime  
    // assembly and there should be only one entry point. Multiple entry points would result in multiple 
    // instance objects, which is not recommended.
    internal class AccessorEntryPoint : EntryPoint
    {
        #region EntryPoint

        /// <summary>
        /// The framework calls this entry; every call creates a new instance that handles the
        /// message.
        /// </summary>
        [RxEntryPoint]
        private static bool Entry(Message msg, object data)
        {
            // Initialize or create the single instance object
            return (new AccessorEntryPoint()).ProcessEntryPoint(msg, data);
        }

        /// <summary>
        /// This method will be called by the framework if the runtime environment is
        /// loaded. If necessary, register additional callback methods to be called
        /// and call the data methods to have the runtime processed.
        /// </summary>
        /// <param name="data"></param>
        /// <remarks>Return <c>True</c> if data loaded successfully,
        /// Base will fire 'load' event to indicate that runtime done loading and can be activated</remarks>
        protected override bool OnLoad(object data)
        {
            // The repository is loaded, migrated and checked against the installation type before
            // the runtime reports itself as loaded; an exception here aborts loading.
            ObjectRepositoryAccess.InitializeRepository();
            return true;
        }
        /// <summary>
        /// This method will be called by the framework before the runtime environment
        /// gets unloaded.
        /// </summary>
        /// <param name="data"></param>
        /// <remarks>Return <c>True</c> if data unloaded successfully</remarks>
        protected override bool OnUnload(object data)
        {
            return true;
        }

        #endregion
    }
}
