using System;

namespace Ixdalin.Vms.Dvs.Api
{
    /// <summary>
    ///     An interface for properly tagging objects from outside frameworks without creating dependencies on those
    ///     frameworks, in an OO manner. The objects are identified with a generic id, that lets these external objects
    ///     to be identified/mapped to our internal objects. An example use case is display trees, with Framework
    ///     object implementing this tag, so that the Dom framework can later have the required internal objects
    ///     associated with these of the framework, in order to update and send feedback back to it.
    /// </summary>
    public interface ObjectTag
    {
        /// <summary>
        /// Lets an outside object be mapped to internal ones without depending on its framework, so
        /// the value must stay the same for the object's lifetime.
        /// </summary>
        Guid Id { get; }
    }
}
