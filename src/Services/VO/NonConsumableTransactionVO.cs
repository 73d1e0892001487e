/*
 * A non-consumable store transaction: the store id and transaction id must be present and not
 * null, while Receipt may be absent and stay null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class NonConsumableTransactionVO : BaseVO
    {
        [JsonProperty(PropertyName = "storeId", Required = Required.Always)]
        public string StoreId { get; set; }

        [JsonProperty(PropertyName = "transactionId", Required = Required.Always)]
        public string TransactionId { get; set; }

        [JsonProperty(PropertyName = "receipt", Required = Required.Default)]
        public string Receipt { get; set; }

    }
}
