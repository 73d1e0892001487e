/*
 * Json.NET value object for one product, nested inside ProductsVO pages. Required.Always members
 * (id, type, title, park, images, videos, ratings) must be present and non-null. Optional members
 * keep their constructor defaults when they are missing from the JSON. Both enum-typed members are
 * read from strings by StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class ProductVO : BaseVO
    {
        // List of available product states.
        public enum ProductState
        {
            /// <summary>
            /// StringEnumConverter matches the JSON text against these EnumMember values, so
            /// "STATE_BOUGHT" becomes Bought. Unknown has no EnumMember value.
            /// </summary>
            [EnumMember(Value = "STATE_PUBLISHED")]
            Published,
            [EnumMember(Value = "STATE_ARCHIVED")]
            Archived,
            [EnumMember(Value = "STATE_BOUGHT")]
            Bought,
            Unknown = -1//Never set by service JSON on deserialisation.
        }

        // Convention: THUMB && PREVIEW use value of "-1" for default size
        //             Dimension attribute use value of "-1" per width AND height
        public static readonly int InvalidSize = -1;

        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public ProductVO()
        {
            // Set default values
            this.Id = -1;
            this.StoreBundleIDs = null;
            // "state" is DisallowNull, so it may be absent, leaving Unknown, but an explicit null
            // throws.
            this.State = ProductState.Unknown;
            this.GroupType = Evtelio.ProductGroupType.Unknown;
            this.Title = String.Empty;
            this.Description = String.Empty;
            // Categories starts as an empty list, so an absent key still gives a usable list. An
            // explicit JSON null sets it to null, because Required.Default allows null.
            this.Categories = new List<int>();
            this.Park = -1;
            // Images, Videos and Rating are Required.Always, so these nulls last only on objects
            // created in code.
            this.Images = null;
            this.Videos = null;
            this.Rating = null;
            this.IsAnimatedContent = false;
            // -----------------
        }

        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }
        /// <summary>
        /// Optional: StoreBundleIDs stays null when the JSON has no "storeIds".
        /// </summary>
        [JsonProperty(PropertyName = "storeIds", Required = Required.Default)]
        public StoreIdVO StoreBundleIDs { get; set; }
        [JsonProperty(PropertyName = "type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public Evtelio.ProductGroupType GroupType { get; set; }
        [JsonProperty(PropertyName = "state", Required = Required.DisallowNull)]
		[JsonConverter(typeof(StringEnumConverter))]
		public ProductState State { get; set; }
        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }
        /// <summary>
        /// Optional: if "description" is absent, Description keeps String.Empty.
        /// </summary>
        [JsonProperty(PropertyName = "description", Required = Required.Default)]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "categories", Required = Required.Default)]
        public List<int> Categories { get; set; }
        [JsonProperty(PropertyName = "park", Required = Required.Always)]
        public int Park { get; set; }
        [JsonProperty(PropertyName = "images", Required = Required.Always)]
        public ProductImageGroupVO Images { get; set; }
        [JsonProperty(PropertyName = "videos", Required = Required.Always)]
        public ProductVideoGroupVO Videos { get; set; }
        [JsonProperty(PropertyName = "ratings", Required = Required.Always)]
        public RatingVO Rating { get; set; }
        /// <summary>
        /// Optional: if "animatedContent" is absent, IsAnimatedContent stays false.
        /// </summary>
        [JsonProperty(PropertyName = "animatedContent", Required = Required.Default)]
        public bool IsAnimatedContent { get; set; }
    }
}
