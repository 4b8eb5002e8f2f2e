namespace Ixdalin.HostApplication.ApiHost
{
    /// <summary>
    /// Whether exceptions raised while loading parts of the application (e.g. a work area from another thread)
    /// are raised to the caller; a client that wants to load such parts with their errors sets it to false.
    /// </summary>
    public static class ApplicationExceptions
    {
        public static bool ExceptionsShouldBeRaised { get; set; } = true;
    }
}
