/*
 * Json.NET value object pairing a voucher id with a gallery id, both as strings. Both keys must be
 * present and non-null, so the String.Empty defaults remain only on instances made in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class VoucherGalleryIdVO : BaseVO
    {
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public VoucherGalleryIdVO()
        {
            // Set default values
            this.VoucherId = String.Empty;
            this.GalleryId = String.Empty;
            // -----------------
        }

        [JsonProperty(PropertyName = "voucherId", Required = Required.Always)]
        public string VoucherId { get; set; }
        [JsonProperty(PropertyName = "galleryId", Required = Required.Always)]
        public string GalleryId { get; set; }
    }
}
