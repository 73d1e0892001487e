/*
 * Json.NET value object for a ticket's images. Compared with the product image group, it adds a
 * third required string, ticket. All three keys must be present and non-null, or deserialization
 * throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class TickedImageGroupVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public TickedImageGroupVO()
        {
            // Set default values
            this.Overview = null;
            this.Selection = null;
            this.Ticket = null;
            // -----------------
        }

        [JsonProperty(PropertyName = "overview", Required = Required.Always)]
        public string Overview { get; set; }
        [JsonProperty(PropertyName = "selection", Required = Required.Always)]
        public string Selection { get; set; }
        [JsonProperty(PropertyName = "ticket", Required = Required.Always)]
        public string Ticket { get; set; }
    }
}
