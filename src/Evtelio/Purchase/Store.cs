namespace Evtelio.Purchase
{
    /// <summary>
    /// Where a product or voucher was bought.
    /// </summary>
    public enum Store
    {
        AppleAppStore,
        GooglePlay,
        GiftCode
    }
}
