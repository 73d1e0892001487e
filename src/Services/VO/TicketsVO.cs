/*
 * Json.NET value object for one page of tickets. page, limit, total and tickets are each
 * Required.Always, so a missing or null value throws. The constructor's -1 values and empty list
 * remain only on objects created in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class TicketsVO : BaseVO
    {
        // NOTE: Constructor is needed by json.net
        // ---------------------------------------------
        [JsonConstructor()]
        public TicketsVO()
        {
            // Set default values
            this.Page = -1;
            this.Limit = -1;
            this.Total = -1;
            this.Tickets = new List<TicketVO>();
            // -----------------
        }

        [JsonProperty(PropertyName = "page", Required = Required.Always)]
        public int Page { get; set; }
        [JsonProperty(PropertyName = "limit", Required = Required.Always)]
        public int Limit { get; set; }
        [JsonProperty(PropertyName = "total", Required = Required.Always)]
        public int Total { get; set; }
        [JsonProperty(PropertyName = "tickets", Required = Required.Always)]
        public List<TicketVO> Tickets { get; set; }
    }
}
