using System;

namespace Ixdalin.Vms.Client.OpClient.RefImage.Command
{
    /// <summary>
    /// Responsible of
    /// 1. getting the reference video data
    /// 2. storing the current reference video data
    /// </summary>
    public interface IVideoDataController
    {
        #region Methods

        /// <summary>
        /// Tries to handle content asynchronously.
        /// </summary>
        void AsyncHandleContent();
        #endregion

        #region Properties

        /// <summary>
        /// The controller is finished when this property is:
        /// false - content hasn't been processed 
        /// true = content has been successfully proccessed
        /// </summary>
        Boolean IsContentSuccessfullyHandled { get; }

        #endregion
    }
}
