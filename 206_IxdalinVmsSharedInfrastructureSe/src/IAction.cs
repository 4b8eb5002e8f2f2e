namespace Ixdalin.Vms.Shared.Infrastructure.Services
{
    /// <summary>
    /// An action the operator runs on an object (e.g. by double click or a keyboard key); tells whether it acted.
    /// </summary>
    public interface IAction
    {
        bool PerformAction(object obj);
    }
}
