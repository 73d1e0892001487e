using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Services.VO
{
    /// <summary>
    /// A video entry must have a URL key. Size defaults to -1 when the JSON leaves it out.
    /// </summary>
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class ProductVideoVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public ProductVideoVO()
        {
            // Set default values
            this.Url = String.Empty;
            this.Size = InvalidSize;
            // -----------------
        }

        // Convention: Size value is a percentage value [0,100] based on the original source video (assumed as "download_high" - representing 100%)
        public static readonly int InvalidSize = -1;

        [JsonProperty(PropertyName = "url", Required = Required.Always)]
        public string Url { get; set; }
        [JsonProperty(PropertyName = "size", Required = Required.Default)]
        public int Size { get; set; }
    }
}
