/*
 * Json.NET value object for one page of parks. Because serialization is OptIn, only members marked
 * JsonProperty are read or written. Each of page, limit, total and parks is Required.Always, so
 * JSON that lacks one of them or gives it as null makes deserialization throw. The constructor's
 * -1 and null defaults therefore stay only on instances built in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class ParksVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public ParksVO()
        {
            // Set default values
            this.Page = -1;
            this.Limit = -1;
            this.Total = -1;
            this.Parks = null;
            // -----------------
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }
        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }
        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }
        [JsonProperty(PropertyName = "parks", Required = Required.Always)]
        public List<ParkVO> Parks { get; set; }
    }
}
