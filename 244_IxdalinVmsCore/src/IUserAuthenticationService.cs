namespace Ixdalin.Vms.Core
{
    /// <summary>
    /// Defines the method signature for a callback method that is to be called in the event of a session being created.
    /// </summary>
    /// <param name="securityContext"> An identity object that can be used for access control purposes.</param>
    public delegate void SessionCreatedEventHandler(object securityContext);
    /// <summary>
    /// Defines the method signature for a callback method that is to be called in the event of a session being closed or ended.
    /// </summary>
    /// <param name="securityContext"> An identity object that can be used for access control purposes.</param>
    public delegate void SessionShutdownEventHandler(object securityContext);
}
