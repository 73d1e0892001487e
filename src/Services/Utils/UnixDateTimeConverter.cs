/*
 * Newtonsoft converter that maps DateTime to Unix seconds and back.
 */
using System;
using Newtonsoft.Json;

namespace Services.Utils
{
    /// <summary>
    /// Reads and writes a DateTime as seconds since 1970-01-01 UTC.
    /// </summary>
    public class UnixDateTimeConverter : JsonConverter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The reader's numeric value is taken as seconds, fractions included, so 86400.5 reads
            // as 1970-01-02 00:00:00.5 UTC.
            return Epoch.AddSeconds(Convert.ToDouble(reader.Value));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The value is moved to UTC first and the cast to long drops fractions, so 90.9
            // seconds after the epoch is written as 90.
            writer.WriteValue((long)(((DateTime)value).ToUniversalTime() - Epoch).TotalSeconds);
        }
    }
}
