/*
 * Base of the value objects; OptIn serializes only members marked JsonProperty.
 */
using Newtonsoft.Json;

namespace Services.VO
{
    [JsonObject(memberSerialization: MemberSerialization.OptIn)]
    public class BaseVO
    {
    }
}
