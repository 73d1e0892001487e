namespace Evtelio
{
    /// <summary>
    /// The group a product belongs to, as the backend's "type" names it.
    /// </summary>
    public enum ProductGroupType
    {
        Unknown,
        Coaster,
        Event
    }
}
