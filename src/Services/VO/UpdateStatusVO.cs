/*
 * Json.NET value object holding one timestamp per content category: type, media, category, park,
 * coaster, video and ticket. Each is required and is read through the UnixDateTimeConverter from
 * Services.Utils rather than Json.NET's default date handling.
 */
using Newtonsoft.Json;
using Services.Utils;
using System;
using UnityEngine;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class UpdateStatusVO : BaseVO
    {
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public UpdateStatusVO()
        {
            // Set default values
            this.Type = DateTime.UtcNow;
            // Each default reads DateTime.UtcNow separately, so the values can differ by a few
            // ticks. All of them are overwritten on deserialization because every key is required.
            this.Media = DateTime.UtcNow;
            this.Category = DateTime.UtcNow;
            this.Park = DateTime.UtcNow;
            this.Coaster = DateTime.UtcNow;
            this.Video = DateTime.UtcNow;
            this.Ticket = DateTime.UtcNow;
            // -----------------
        }

        /// <summary>
        /// The converter attribute applies per property; a new timestamp member needs it too, or it
        /// falls back to Json.NET's default date parsing.
        /// </summary>
        [JsonProperty(PropertyName = "type", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Type { get; set; }
        [JsonProperty(PropertyName = "media", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Media { get; set; }
        [JsonProperty(PropertyName = "category", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Category { get; set; }
        [JsonProperty(PropertyName = "park", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Park { get; set; }
        [JsonProperty(PropertyName = "coaster", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Coaster { get; set; }
        [JsonProperty(PropertyName = "video", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Video { get; set; }
        [JsonProperty(PropertyName = "ticket", Required = Required.Always)]
        [JsonConverter(typeof(UnixDateTimeConverter))]
        public DateTime Ticket { get; set; }
    }
}
