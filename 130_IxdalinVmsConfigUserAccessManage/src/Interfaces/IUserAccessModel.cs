using System;

namespace Ixdalin.Vms.Config.UserAccessManagement.Interfaces
{
    /// <summary>
    /// One user group's model of one permission area; raises ModelDataChanged when a permission changes.
    /// </summary>
    internal interface IUserAccessModel
    {
        event EventHandler<ModelChangedEventArgs> ModelDataChanged;
    }

    internal class ModelChangedEventArgs : EventArgs
    {
        private readonly object originator;

        internal ModelChangedEventArgs(object originator)
        {
            this.originator = originator;
        }

        /// <summary>The object (node, row) whose change raised the event.</summary>
        public object GetOriginator()
        {
            return originator;
        }
    }
}
