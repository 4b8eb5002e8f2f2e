/*
 * JSON body posted by a camera; the snake_case names are mapped onto properties, and every field
 * is marked required for model validation.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Ixdalin.Vms.Backend.DeviceAdapter.TattileAdapter.Rest
{
    public class TattileEvent
    {
        [JsonProperty("event_type")]
        [Required]
        public string EventType { get; set; }

        [JsonProperty("plate_string")]
        [Required]
        public string PlateString { get; set; }

        [JsonProperty("country_code")]
        [Required]
        public string PlateCountry { get; set; }

        [JsonProperty("event_date")]
        [Required]
        public string EventDate { get; set; }

        [JsonProperty("event_time")]
        [Required]
        public string EventTime { get; set; }

        /// <summary>
        /// This is nullable so that a missing serial_number reads as null instead of 0; the
        /// controller rejects a null value.
        /// </summary>
        [JsonProperty("serial_number")]
        [Required]
        public int? SerialNumber { get; set; }
    }
}
