using System.Collections.Generic;
using System.Linq;
using ObjectRepository.Packages.Atm;
using ObjectRepository.Vms;

namespace Ixdalin.Vms.Config.AtmUIControls
{
    /// <summary>
    /// Gap fill: the DTP controllers and ATMs of the configuration (ObjectRepositoryAccess.Latest), as the
    /// ATM menus, dialog and editors ask for them: free COM ports 1-8, the four ATM slots of a DTP and the
    /// one-based DTP input numbers of its ATMs.
    /// </summary>
    internal static class Helper
    {
        private const int ComPortAmount = 8;

        private static IEnumerable<DtpDataObject> Dtps => ObjectRepositoryAccess.Latest[typeof(DtpDataObject)].Cast<DtpDataObject>();

        private static AtmDataObject[] Atms(DtpDataObject dtp) => new[] { dtp.Atm1, dtp.Atm2, dtp.Atm3, dtp.Atm4 };

        /// <summary>The COM ports no DTP uses.</summary>
        internal static List<int> GetAvailableComPorts()
        {
            var used = GetReservedComPorts(0);
            return Enumerable.Range(1, ComPortAmount).Where(p => !used.Contains(p)).ToList();
        }

        /// <summary>The COM ports the DTPs use, but for the given one (a DTP's own port stays selectable).</summary>
        internal static List<int> GetReservedComPorts(int ownPort)
        {
            return Dtps.Select(d => d.ComPort).Where(p => p != ownPort).ToList();
        }

        /// <summary>Adds a DTP on the first free COM port.</summary>
        internal static DtpDataObject CreateDtpDataObject()
        {
            int port = GetAvailableComPorts().First();
            var dtp = new DtpDataObject { ComPort = port, DisplayName = string.Format(Resource.DtpNameFormat, port) };
            ObjectRepositoryAccess.Latest.Add(dtp);
            return dtp;
        }

        internal static bool IsExistAvailableAtmInput(DtpDataObject dtp) => Atms(dtp).Any(a => a == null);

        /// <summary>The ATMs of the DTP by their one-based input number.</summary>
        internal static Dictionary<int, AtmDataObject> GetReservedAtms(DtpDataObject dtp)
        {
            return Atms(dtp).Where(a => a != null).ToDictionary(a => a.InputNrOnDtp + 1);
        }

        /// <summary>The one-based input numbers of the DTP no ATM uses.</summary>
        internal static List<int> GetAvailableDtpDeviceInputNumbers(DtpDataObject dtp)
        {
            var reserved = GetReservedAtms(dtp);
            return Enumerable.Range(1, 4).Where(n => !reserved.ContainsKey(n)).ToList();
        }

        /// <summary>"ATM n" with the lowest n no ATM of the configuration is named with.</summary>
        internal static string GetAtmUniqueName(DtpDataObject dtp, out int atmNumber)
        {
            var names = new HashSet<string>(ObjectRepositoryAccess.Latest[typeof(AtmDataObject)].Cast<AtmDataObject>().Select(a => a.DisplayName));
            atmNumber = 1;
            while (names.Contains(string.Format(Resource.AtmNameFormat, atmNumber)))
            {
                atmNumber++;
            }

            return string.Format(Resource.AtmNameFormat, atmNumber);
        }

        /// <summary>Puts a new ATM into the DTP's first free slot.</summary>
        internal static AtmDataObject GetAndCreateAvailableAtm(DtpDataObject dtp)
        {
            var atm = new AtmDataObject { ComPort = dtp.ComPort };
            if (dtp.Atm1 == null) dtp.Atm1 = atm;
            else if (dtp.Atm2 == null) dtp.Atm2 = atm;
            else if (dtp.Atm3 == null) dtp.Atm3 = atm;
            else dtp.Atm4 = atm;
            return atm;
        }

        /// <summary>The DTP holding the ATM, or null.</summary>
        internal static DtpDataObject GetDtpDataObject(AtmDataObject atm) => Dtps.FirstOrDefault(d => Atms(d).Contains(atm));
    }
}
