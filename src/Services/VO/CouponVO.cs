/*
 * The backend's answer about a coupon: a Success flag, a Status read and written as the enum name,
 * and a list of rewards.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class CouponVO : BaseVO
    {
        public enum StatusType
        {
            Accepted,
            Claimed,
            Expired,
            MissingCode
        }

        [JsonProperty(PropertyName = "success", Required = Required.Always)]
        public bool Success { get; set; }

        [JsonProperty(PropertyName = "status", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public StatusType Status { get; set; }

        /// <summary>
        /// Unlike the other fields this may be absent, which leaves Rewards null, so readers must
        /// check for null before iterating.
        /// </summary>
        [JsonProperty(PropertyName = "rewards", Required = Required.Default)]
        public List<CouponRewardVO> Rewards { get; set; }

    }
}
