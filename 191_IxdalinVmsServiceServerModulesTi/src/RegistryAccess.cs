using System;
using Microsoft.Win32;

namespace Ixdalin.Vms.Service.Server.Modules.TimeService
{
    /// <summary>
    /// Reads and writes typed values below one registry root (e.g. HKEY_LOCAL_MACHINE).
    /// </summary>
    internal class RegistryAccess
    {
        private readonly RegistryKey rootKey;

        public RegistryAccess(RegistryKey rootKey)
        {
            this.rootKey = rootKey;
        }

        /// <summary>
        /// False when the key or the value does not exist or does not hold a T.
        /// </summary>
        public bool Read<T>(string path, string name, out T value)
        {
            value = default(T);
            using (RegistryKey key = rootKey.OpenSubKey(path.TrimEnd('\\')))
            {
                object raw = key?.GetValue(name);
                if (!(raw is T))
                {
                    return false;
                }

                value = (T)raw;
                return true;
            }
        }

        /// <summary>
        /// Creates the key when it is missing; an int is written as DWORD, a string as REG_SZ.
        /// </summary>
        public void Write<T>(string path, string name, T value)
        {
            using (RegistryKey key = rootKey.CreateSubKey(path.TrimEnd('\\')))
            {
                key.SetValue(name, value);
            }
        }
    }
}
