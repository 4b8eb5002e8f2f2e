using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Config.UserAccessManagement
{
    /// <summary>
    /// The providers the user group tree's nodes look up by type (BaseStructureNode.Toolkit).
    /// </summary>
    internal class UserGroupToolkitRegistry
    {
        private readonly Dictionary<Type, object> toolkits = new Dictionary<Type, object>();

        internal void Register<T>(T toolkit)
        {
            toolkits[typeof(T)] = toolkit;
        }

        internal T Toolkit<T>()
        {
            return (T)toolkits[typeof(T)];
        }
    }
}
