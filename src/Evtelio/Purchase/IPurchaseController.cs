/*
 * Contract of the purchase layer. Purchases and restores are started by method calls and their
 * results come through the two events, while ProductList and BonusProductList expose the known
 * products.
 */
using System;
using System.Collections.Generic;
using Evtelio.Purchase.Event;
using Services.VO;

namespace Evtelio.Purchase
{
    public interface IPurchaseController
    {
        event EventHandler<PurchaseCompletedEventArgs> OnProductPurchaseCompleted;

        event EventHandler<RestoreProductsEventArgs> OnRestoreFinished;

        Dictionary<string, EvtelioProduct> ProductList { get; }

        List<BonusContentVO> BonusProductList { get; }

        bool IsInitialized();

        void BuyProductById(string productId);

        void RestorePurchases();

        void addBonusContent(string storeBundleId);
    }
}
