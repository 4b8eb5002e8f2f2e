/*
 * Holds dome control settings as an IDomeSettings that cannot change after construction. The
 * constructor copies the port, address, lease time in seconds, protocol name and auxiliary
 * commands into readonly fields, and each property returns one of them as given. No values are
 * checked, so a null protocol or null commands pass straight through.
 */
using Ixdalin.Cctv.DeviceApi;
using System.Collections.Generic;

namespace ObjectRepository.Packages.Vms
{
    internal class DomeSettings : IDomeSettings
    {
        private readonly int _domePort;

        private readonly int _domeAddress;

        private readonly int _leaseTimeSeconds;

        private readonly string _domeProtocol;

        /// <summary>
        /// The sequence is kept by reference, so the caller's underlying collection shows through
        /// AuxCommands.
        /// </summary>
        private readonly IEnumerable<IAuxCommand> _auxCommands;

        public DomeSettings(int domePort, int domeAddress, int leaseTimeSeconds, string domeProtocol, IEnumerable<IAuxCommand> auxCommands)
        {
            _domePort = domePort;
            _domeAddress = domeAddress;
            _leaseTimeSeconds = leaseTimeSeconds;
            _domeProtocol = domeProtocol;
            _auxCommands = auxCommands;
        }

        public int DomePort { get { return _domePort; } }
        public int DomeAddress { get { return _domeAddress; } }
        public int LeaseTimeSeconds { get { return _leaseTimeSeconds; } }
        public string DomeProtocol { get { return _domeProtocol; } }
        public IEnumerable<IAuxCommand> AuxCommands { get { return _auxCommands; } }
    }
}
