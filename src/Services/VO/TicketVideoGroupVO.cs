/*
 * Json.NET value object for a ticket's trailers. It reuses ProductVideoVO, but here both
 * trailer_low and trailer_high are Required.Always, so a ticket without either trailer fails to
 * deserialize.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class TicketVideoGroupVO : BaseVO
    {
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public TicketVideoGroupVO()
        {
            // Set default values
            this.TrailerLow = null;
            this.TrailerHigh = null;
            // -----------------
        }

        [JsonProperty(PropertyName = "trailer_low", Required = Required.Always)]
        public ProductVideoVO TrailerLow { get; set; }
        [JsonProperty(PropertyName = "trailer_high", Required = Required.Always)]
        public ProductVideoVO TrailerHigh { get; set; }
    }
}
