// Stand-in for Ixdalin.StorageSDKs.ESeries: a connection to a storage array. The arrays are the ones given to
// StandInArrays (address -> admin password); connect succeeds with the right admin password, and setChapPassword
// keeps the CHAP password on the array. Nothing is sent over a network.
using System;
using System.Collections.Generic;

namespace Ixdalin.StorageSDKs.ESeries
{
    public class StandInArray
    {
        public string AdminPassword { get; set; }
        public string ChapPassword { get; set; }
    }

    public static class StandInArrays
    {
        private static readonly Dictionary<string, StandInArray> arrays = new Dictionary<string, StandInArray>(StringComparer.OrdinalIgnoreCase);

        public static StandInArray Add(string address, string adminPassword)
        {
            var array = new StandInArray { AdminPassword = adminPassword };
            lock (arrays) arrays[address] = array;
            return array;
        }

        public static StandInArray Find(string address)
        {
            StandInArray array;
            lock (arrays) return address != null && arrays.TryGetValue(address, out array) ? array : null;
        }
    }

    public class ESeriesDevice : IDisposable
    {
        private StandInArray connected;

        public bool connect(string address, string adminPassword)
        {
            var array = StandInArrays.Find(address);
            connected = array != null && array.AdminPassword == adminPassword ? array : null;
            return connected != null;
        }

        /// <summary>Sets the array's CHAP password; needs a connection and the admin password again.</summary>
        public bool setChapPassword(string adminPassword, string chapPassword)
        {
            if (connected == null || connected.AdminPassword != adminPassword) return false;
            connected.ChapPassword = chapPassword;
            return true;
        }

        public void Dispose()
        {
            connected = null;
        }
    }
}
