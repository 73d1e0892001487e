/*
 * Json.NET value object for a voucher's overview and selection image strings. Both are
 * Required.Always, so JSON lacking either, or giving null, throws during deserialization.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class VoucherImageGroupVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public VoucherImageGroupVO()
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
