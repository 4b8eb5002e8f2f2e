/*
 * Abstracts a Windows service behind start, stop, wait, status and name members, so the restart
 * logic depends on this contract rather than on ServiceController directly.
 */
using System;
using System.ServiceProcess;

namespace Ixdalin.ServiceRestarter
{
    public interface IServiceController
    {
        void Start();
        void Stop();
        void WaitForStatus(ServiceControllerStatus status, TimeSpan timeout);
        ServiceControllerStatus Status{get;}
        string Name { get; }
    }   
}
