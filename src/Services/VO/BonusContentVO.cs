/*
 * A bonus content entry known only by its store bundle id, which must be present and not null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class BonusContentVO : BaseVO
    {
        [JsonProperty(PropertyName = "storeBundleId", Required = Required.Always)]
        public string StoreBundleId { get; set; }

    }
}
