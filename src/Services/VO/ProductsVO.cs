/*
 * Json.NET value object for one page of products. Each of its four members is Required.Always, so
 * a missing or null value throws during deserialization. The empty-list default therefore matters
 * only for instances built in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class ProductsVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public ProductsVO()
        {
            // Set default values
            this.Page = -1;
            this.Limit = -1;
            this.Total = -1;
            this.Products = new List<ProductVO>();
            // -----------------
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }
        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }
        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }
        /// <summary>
        /// The product list is read from the JSON key "videos", not "products", so payloads must
        /// use that key.
        /// </summary>
        [JsonProperty(PropertyName = "videos", Required = Required.Always)]
        public List<ProductVO> Products { get; set; }
    }
}
