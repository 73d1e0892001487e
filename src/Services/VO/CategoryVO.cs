/*
 * A category with id, title and image URL; all three are Required.Always, so a JSON object missing
 * any of them, or giving null, makes deserialization throw.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class CategoryVO : BaseVO
    {
        [JsonProperty(PropertyName = "id", Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "title", Required = Required.Always)]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "image", Required = Required.Always)]
        public string ImageUrl { get; set; }

    }
}
