/*
 * Turns the whole response body into one T with Newtonsoft; IsValid is false when that gives null,
 * as for a body of null.
 */
using Newtonsoft.Json;

namespace Services.Models
{
    /// <summary>
    /// Deserializes the whole body into Response.
    /// </summary>
    public class GenericHydrateModel<T> : HydrateModel where T : class
    {
        public T Response { get; private set; }

        public override void Hydrate(string json)
        {
            Response = JsonConvert.DeserializeObject<T>(json);
        }

        public override bool IsValid()
        {
            return Response != null;
        }
    }
}
