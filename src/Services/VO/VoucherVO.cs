/*
 * Json.NET value object for a bought voucher. Every member is Required.Always, so each key must be
 * present and non-null, and the constructor defaults persist only on instances built in code. Park
 * is held as a string title key here and CoasterId and StoreId as ints, so the JSON types must
 * match these declarations.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
	public class VoucherVO : BaseVO
	{
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public VoucherVO()
        {
            // Set default values
            this.Park = String.Empty;
            this.Images = null;
            this.ParkTitle = String.Empty;
            this.CoasterTitle = String.Empty;
            // DateTime.MinValue marks a voucher whose purchase time was never set, which can only
            // happen for an instance built in code.
            this.BoughtAt = DateTime.MinValue;
            this.CoasterId = -1;
            this.ContentId = String.Empty;
            this.StoreId = -1;
            this.TransactionId = String.Empty;
            this.TicketId = String.Empty;
            this.ContentTitle = String.Empty;
            // -----------------
        }

        [JsonProperty(PropertyName = "park", Required = Required.Always)]
        public string Park { get; set; }
        [JsonProperty(PropertyName = "images", Required = Required.Always)]
        public VoucherImageGroupVO Images { get; set; }
        [JsonProperty(PropertyName = "parkTitle", Required = Required.Always)]
        public string ParkTitle { get; set; }
        [JsonProperty(PropertyName = "coasterTitle", Required = Required.Always)]
        public string CoasterTitle { get; set; }
        /// <summary>
        /// BoughtAt has no converter attribute, so Json.NET's default date parsing applies, unlike
        /// the Unix timestamps in UpdateStatusVO.
        /// </summary>
        [JsonProperty(PropertyName = "boughtAt", Required = Required.Always)]
        public DateTime BoughtAt { get; set; }
        [JsonProperty(PropertyName = "coasterId", Required = Required.Always)]
        public int CoasterId { get; set; }
        /// <summary>
        /// Read from "videoContentNumber", the same key TicketVO uses for its ContentID.
        /// </summary>
        [JsonProperty(PropertyName = "videoContentNumber", Required = Required.Always)]
        public string ContentId { get; set; }
        [JsonProperty(PropertyName = "storeId", Required = Required.Always)]
        public int StoreId { get; set; }
        [JsonProperty(PropertyName = "transactionId", Required = Required.Always)]
        public string TransactionId { get; set; }
        [JsonProperty(PropertyName = "ticketId", Required = Required.Always)]
        public string TicketId { get; set; }
        [JsonProperty(PropertyName = "contentTitle", Required = Required.Always)] 
        public string ContentTitle { get; set; }
    }
}
