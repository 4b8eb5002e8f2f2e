using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Ixdalin.Vms.Shared.AdditionalData.Support
{
    /// <summary>
    /// The additional data of an event as it is stored with a recording: the event, its device,
    /// the alarm times of the primary and the secondary recording, and the attribute values; kept
    /// as JSON.
    /// </summary>
    [DataContract]
    public class AdditionalDataItem
    {
        [DataMember] public Guid _EventId { get; set; }
        [DataMember] public string _EventTypeId { get; set; }
        [DataMember] public string EventName { get; set; }
        [DataMember] public Guid _DeviceId { get; set; }
        [DataMember] public string _DeviceTypeId { get; set; }
        [DataMember] public string DeviceName { get; set; }
        [DataMember] public int? PreAlarmTime { get; set; }
        [DataMember] public int? PostAlarmTime { get; set; }
        [DataMember] public int? PreAlarmTime2 { get; set; }
        [DataMember] public int? PostAlarmTime2 { get; set; }
        [DataMember] public Dictionary<string, string> Fields { get; set; }

        private static readonly DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(AdditionalDataItem),
            new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

        public static AdditionalDataItem CreateFromJsonByteArray(byte[] json)
        {
            using (var stream = new MemoryStream(json))
            {
                return (AdditionalDataItem)Serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// The item as JSON of at most maxBytes bytes: while it is longer, the last attribute values
        /// are left out, and hasBeenTruncated tells so.
        /// </summary>
        public byte[] CreateJsonByteArray(int maxBytes, out bool hasBeenTruncated)
        {
            var fields = Fields == null ? new List<KeyValuePair<string, string>>() : Fields.ToList();
            hasBeenTruncated = false;
            while (true)
            {
                byte[] json = ToJson(fields);
                if (json.Length <= maxBytes || fields.Count == 0)
                {
                    return json;
                }

                fields.RemoveAt(fields.Count - 1);
                hasBeenTruncated = true;
            }
        }

        private byte[] ToJson(List<KeyValuePair<string, string>> fields)
        {
            var copy = (AdditionalDataItem)MemberwiseClone();
            copy.Fields = Fields == null ? null : fields.ToDictionary(f => f.Key, f => f.Value);
            using (var stream = new MemoryStream())
            {
                Serializer.WriteObject(stream, copy);
                return stream.ToArray();
            }
        }
    }
}
