/*
 * Json.NET value object for a rating summary. Sum and Average are floats and Count is an int.
 * video, sum, count and average must be present and non-null. Own is optional and keeps -1 when
 * absent, which separates a missing value from a real 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class RatingVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public RatingVO()
        {
            // Set default values
            this.VideoId = -1;
            this.Sum = -1;
            this.Count = -1;
            this.Average = -1;
            this.Own = -1;
            // -----------------
        }

        [JsonProperty(PropertyName = "video", Required = Required.Always)]
        public int VideoId { get; set; }
        [JsonProperty(PropertyName = "sum", Required = Required.Always)]
        public float Sum { get; set; }
        [JsonProperty(PropertyName = "count", Required = Required.Always)]
        public int Count { get; set; }
        [JsonProperty(PropertyName = "average", Required = Required.Always)]
        public float Average { get; set; }
        /// <summary>
        /// Required.Default: with no "own" key, Own stays at the constructor's -1.
        /// </summary>
        [JsonProperty(PropertyName = "own", Required = Required.Default)]
        public float Own { get; set; }
    }
}
