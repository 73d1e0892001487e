/*
 * A paged list of coasters with the page, limit and total numbers beside it; all four must be
 * present and not null, though the list itself may be empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class CoastersVO : BaseVO
    {
        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }

        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }

        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "coasters", Required = Required.Always)]
        public List<CoasterVO> Coasters { get; set; }

    }
}
