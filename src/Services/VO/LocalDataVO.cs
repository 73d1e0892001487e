/*
 * Wrappers that pair one list of service objects with a save time, one class per kind of data.
 * Each has a static factory that puts the given list into a new wrapper, and SavedAt is stamped by
 * its property initializer when that wrapper is built.
 */
using System;
using System.Collections.Generic;

namespace Services.VO
{
    /// <summary>
    /// A block of data as the app keeps it on disk: the items and when they were saved.
    /// </summary>
    public class LocalDataVO
    {
        /// <summary>
        /// Set to the current UTC time at construction, so a wrapper from a factory carries the
        /// time of that call; a deserializer that sets SavedAt afterwards replaces it.
        /// </summary>
        public DateTime SavedAt { get; set; } = DateTime.UtcNow;
    }

    public class LocalCategoriesVO : LocalDataVO
    {
        public List<CategoryVO> Categories { get; set; }
        /// <summary>
        /// Each factory stores the list reference it gets, null included, without copying, so later
        /// changes to that list show through the wrapper.
        /// </summary>
        public static LocalCategoriesVO FromCategories(List<CategoryVO> items) { return new LocalCategoriesVO { Categories = items }; }
    }

    public class LocalParksVO : LocalDataVO
    {
        public List<ParkVO> Parks { get; set; }
        public static LocalParksVO FromParks(List<ParkVO> items) { return new LocalParksVO { Parks = items }; }
    }

    public class LocalCoastersVO : LocalDataVO
    {
        public List<CoasterVO> Coasters { get; set; }
        public static LocalCoastersVO FromCoasters(List<CoasterVO> items) { return new LocalCoastersVO { Coasters = items }; }
    }

    public class LocalTicketsVO : LocalDataVO
    {
        public List<TicketVO> Tickets { get; set; }
        public static LocalTicketsVO FromTickets(List<TicketVO> items) { return new LocalTicketsVO { Tickets = items }; }
    }

    public class LocalProductsVO : LocalDataVO
    {
        public List<ProductVO> Products { get; set; }
        public static LocalProductsVO FromProducts(List<ProductVO> items) { return new LocalProductsVO { Products = items }; }
    }

    public class LocalBonusContentVO : LocalDataVO
    {
        public List<BonusContentVO> BonusContents { get; set; }
        public static LocalBonusContentVO FromBonusContents(List<BonusContentVO> items) { return new LocalBonusContentVO { BonusContents = items }; }
    }

    public class LocalNonConsumableTransactionVO : LocalDataVO
    {
        public List<NonConsumableTransactionVO> Transactions { get; set; }
        public static LocalNonConsumableTransactionVO FromNonConsumableTransactionList(List<NonConsumableTransactionVO> items) { return new LocalNonConsumableTransactionVO { Transactions = items }; }
    }
}
