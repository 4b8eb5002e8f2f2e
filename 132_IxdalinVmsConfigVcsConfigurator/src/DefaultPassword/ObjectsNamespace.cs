namespace ObjectRepository.Packages.Objects
{
    /// <summary>
    /// The default password dialog names this namespace but uses nothing of it, and no file says what it holds: this
    /// empty class only lets its using directive resolve.
    /// </summary>
    internal static class ObjectsNamespace
    {
    }
}
