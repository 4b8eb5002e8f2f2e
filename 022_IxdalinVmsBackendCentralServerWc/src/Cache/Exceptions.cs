using System;

namespace Ixdalin.Vms.Backend.CentralServer.WcfServices.DataAccessService.Exceptions
{
    /// <summary>
    /// The entity does not exist (any more) in the configuration.
    /// </summary>
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(Guid entityId)
            : base(string.Format("Entity {0} not found", entityId))
        {
        }
    }

    /// <summary>
    /// The entity exists but the user group may not see it.
    /// </summary>
    public class EntityNotVisibleException : Exception
    {
        public EntityNotVisibleException(Guid entityId)
            : base(string.Format("Entity {0} is not visible", entityId))
        {
        }
    }
}
