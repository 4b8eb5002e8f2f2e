/*
 * A property bag for one device, keyed by DeviceProperty. Its typed reads fall back to a default
 * when the key is absent or the stored value is of another type.
 */
using System.Collections.Generic;

namespace Ixdalin.Vms.Client.ConfigClient.Scan.Model.DeviceData
{
    /// <summary>The extra properties a scan or a later step collected for a device.</summary>
    public class ExtraData
    {
        private readonly Dictionary<DeviceProperty, object> values = new Dictionary<DeviceProperty, object>();

        public ExtraData()
        {
        }

        /// <summary>
        /// Copies the entries, so later changes to the given dictionary do not reach this bag; a
        /// null dictionary gives an empty bag.
        /// </summary>
        public ExtraData(IDictionary<DeviceProperty, object> additionalData)
        {
            Append(additionalData);
        }

        public T Get<T>(DeviceProperty key)
        {
            return Get(key, default(T));
        }

        public T Get<T>(DeviceProperty key, T defaultValue)
        {
            T value;
            return TryGet(key, out value) ? value : defaultValue;
        }

        public bool TryGet<T>(DeviceProperty key, out T value)
        {
            object stored;
            // The is check needs a runtime type match. A boxed int 5 read as long fails and yields
            // 0, and a stored null fails for every T.
            if (values.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }

            value = default(T);
            return false;
        }

        public void Set(DeviceProperty key, object value)
        {
            // Set and Append(key, value) both overwrite any existing entry under the key.
            values[key] = value;
        }

        public void Append(DeviceProperty key, object value)
        {
            values[key] = value;
        }

        public void Append(IDictionary<DeviceProperty, object> additionalData)
        {
            if (additionalData == null)
            {
                return;
            }

            foreach (var pair in additionalData)
            {
                // Later pairs win over values already held under the same key.
                values[pair.Key] = pair.Value;
            }
        }
    }
}
