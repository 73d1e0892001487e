/*
 * One reward inside a CouponVO: a Type of Ticket or Video and the ContentId it points to;
 * StringEnumConverter writes Type as the enum name, not a number.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class CouponRewardVO : BaseVO
    {
        public enum ContentType
        {
            Ticket,
            Video
        }

        [JsonProperty(PropertyName = "type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ContentType Type { get; set; }

        [JsonProperty(PropertyName = "contentId", Required = Required.Always)]
        public int ContentId { get; set; }

    }
}
