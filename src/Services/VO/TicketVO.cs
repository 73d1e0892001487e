/*
 * Json.NET value object for one ticket, nested in TicketsVO pages. Most members are
 * Required.Always, so missing or null values throw. Images and videos use ticket-specific group
 * types that require every entry. BonusContent is the one optional member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class TicketVO : BaseVO
    {
        // Convention: THUMB && PREVIEW use value of "-1" for default size
        //             Dimension attribute use value of "-1" per width AND height
        public static readonly int InvalidSize = -1;

        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public TicketVO()
        {
            // Set default values
            this.Id = -1;
            this.Title = String.Empty;
            this.Description = String.Empty;
            this.Coaster = -1;
            this.BonusContent = -1;
            this.StoreBundleIDs = null;
            this.Images = null;
            this.Videos = null;
            // -----------------
        }

        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }
        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }
        [JsonProperty(PropertyName = "description", Required = Required.Always)]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "coaster", Required = Required.Always)]
        public int Coaster { get; set; }
        /// <summary>
        /// A JSON null cannot go into an int, so NullValueHandling.Ignore skips it; a null or
        /// absent "bonusContentId" leaves BonusContent at -1.
        /// </summary>
        [JsonProperty(PropertyName = "bonusContentId", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
        public int BonusContent { get; set; }
        /// <summary>
        /// ContentID has no constructor default; it is set only from the required
        /// "videoContentNumber" key, so in-code instances start with null.
        /// </summary>
        [JsonProperty(PropertyName = "videoContentNumber", Required = Required.Always)]
        public string ContentID { get; set; }
        [JsonProperty(PropertyName = "storeIds", Required = Required.Always)]
        public StoreIdVO StoreBundleIDs { get; set; }
        [JsonProperty(PropertyName = "images", Required = Required.Always)]
        public TickedImageGroupVO Images { get; set; }
        [JsonProperty(PropertyName = "videos", Required = Required.Always)]
        public TicketVideoGroupVO Videos { get; set; }
    }
}
