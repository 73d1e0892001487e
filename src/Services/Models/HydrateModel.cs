namespace Services.Models
{
    /// <summary>
    /// A model filled from a response body.
    /// </summary>
    public abstract class HydrateModel
    {
        public abstract void Hydrate(string json);

        public abstract bool IsValid();
    }
}
