/*
 * Json.NET value object for per-store identifiers. Each key must appear, but Required.AllowNull
 * lets its value be null. With no constructor, properties default to null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
	[JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class StoreIdVO : BaseVO
    {
        [JsonProperty(PropertyName = "apple", Required = Required.AllowNull)]
        public string Apple { get; set; }
        [JsonProperty(PropertyName = "google", Required = Required.AllowNull)]
        public string Google { get; set; }
        [JsonProperty(PropertyName = "oculus", Required = Required.AllowNull)]
        public string Oculus { get; set; }
    }
}
