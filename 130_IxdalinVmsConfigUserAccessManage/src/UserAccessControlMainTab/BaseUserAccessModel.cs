using System;
using Ixdalin.Vms.Config.UserAccessManagement.Interfaces;

namespace Ixdalin.Vms.Config.UserAccessManagement.UserAccessControlMainTab
{
    /// <summary>
    /// Base of the permission area models: passes a change of one of its nodes or rows on to the
    /// model's subscribers.
    /// </summary>
    internal abstract class BaseUserAccessModel : IUserAccessModel
    {
        public event EventHandler<ModelChangedEventArgs> ModelDataChanged;

        protected void RaiseModelDataChanged(object originator)
        {
            EventHandler<ModelChangedEventArgs> handler = ModelDataChanged;
            if (handler != null)
            {
                handler(this, new ModelChangedEventArgs(originator));
            }
        }
    }
}
