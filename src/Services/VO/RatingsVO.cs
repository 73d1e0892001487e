/*
 * Json.NET value object for one page of RatingVO entries. Each member is Required.Always, so a
 * missing or null key throws. The constructor's -1 counters and empty list therefore survive only
 * on instances made in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class RatingsVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public RatingsVO()
        {
            // Set default values
            this.Page = -1;
            this.Limit = -1;
            this.Total = -1;
            this.Ratings = new List<RatingVO>();
            // -----------------
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }
        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }
        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }
        [JsonProperty(PropertyName = "ratings", Required = Required.Always)]
        public List<RatingVO> Ratings { get; set; }
    }
}
