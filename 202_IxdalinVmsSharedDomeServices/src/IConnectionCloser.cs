namespace Ixdalin.Vms.Shared.Dome.Services;

/// <summary>
/// Closes the connection an object holds to the server and keeps it from opening a new one.
/// </summary>
public interface IConnectionCloser
{
    void CloseConnection();
}
