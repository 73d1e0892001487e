/*
 * Json.NET value object grouping a product's video variants. The two download entries must be
 * present and non-null. The two trailer entries are optional and stay null when absent, so callers
 * must check them before use.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class ProductVideoGroupVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public ProductVideoGroupVO()
        {
            // Set default values
            this.DownloadLow = null;
            this.DownloadHigh = null;
            this.TrailerLow = null;
            this.TrailerHigh = null;
            // -----------------
        }

        [JsonProperty(PropertyName = "download_low", Required = Required.Always)]
        public ProductVideoVO DownloadLow { get; set; }
        [JsonProperty(PropertyName = "download_high", Required = Required.Always)]
        public ProductVideoVO DownloadHigh { get; set; }
        /// <summary>
        /// Trailers use Required.Default, unlike the downloads above; a product without trailers
        /// still deserializes.
        /// </summary>
        [JsonProperty(PropertyName = "trailer_low", Required = Required.Default)]
        public ProductVideoVO TrailerLow { get; set; }
        [JsonProperty(PropertyName = "trailer_high", Required = Required.Default)]
        public ProductVideoVO TrailerHigh { get; set; }
    }
}
