/*
 * Json.NET value object holding two image strings. Both overview and selection must be present and
 * non-null in the JSON, or deserialization throws, so the constructor's nulls are replaced.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class ProductImageGroupVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public ProductImageGroupVO()
        {
            // Set default values
            this.Overview = null;
            this.Selection = null;
            // -----------------
        }

        [JsonProperty(PropertyName = "overview", Required = Required.Always)]
        public string Overview { get; set; }
        [JsonProperty(PropertyName = "selection", Required = Required.Always)]
        public string Selection { get; set; }
    }
}
