namespace Ixdalin.Vms.Server.ServerHostPlugins.ServerDispatcherBase
{
    /// <summary>
    ///  callback handling client connection
    /// </summary>
    public delegate void ClientConnectionHandler<T>(T client);
}
