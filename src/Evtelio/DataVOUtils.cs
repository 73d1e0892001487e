using Evtelio.Purchase;
using Services.VO;

namespace Evtelio
{
    /// <summary>
    /// Picks the store bundle id of a product or ticket for the store of this device.
    /// </summary>
    public static class DataVOUtils
    {
        public static string GetStoreIdentifierFromProduct(ProductVO product)
        {
            return GetStoreIdentifier(product.StoreBundleIDs);
        }

        public static string GetStoreIdentifierFromTicket(TicketVO ticket)
        {
            return GetStoreIdentifier(ticket.StoreBundleIDs);
        }

        private static string GetStoreIdentifier(StoreIdVO ids)
        {
            if (ids == null) return null;
            return VoucherSetup.getOsStore() == Store.GooglePlay ? ids.Google : ids.Apple;
        }
    }
}
