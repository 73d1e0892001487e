/*
 * Connects the app to Unity IAP. InitializePurchasing first reloads two JSON lists from local
 * storage, bonus content and saved non-consumable transactions, then registers StartProducts with
 * a ConfigurationBuilder and passes this object to UnityPurchasing as the store listener. Unity
 * answers through OnInitialized or OnInitializeFailed. On success the controller references are
 * kept, productList is rebuilt from the store catalogue and OnInitializationCompleted is raised.
 * Buying, restoring and fetching more products all depend on IsInitialized and report through the
 * matching event, whether they fail at once or finish later through ProcessPurchase,
 * OnPurchaseFailed or the fetch callbacks. purchasedSavedProductList is shared: purchases and
 * restores append to it and persist it, and UpdateProductList reads it to fill in receipts on
 * Apple platforms.
 */
using Evtelio.Purchase.Event;
using Evtelio.Services;
using Evtelio.Utils;
using Services.VO;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Calladex;


namespace Evtelio.Purchase
{
    /// <summary>
    /// This is the controller of the Unity IAP platform which handles the payment calls and events.
    /// <para></para>
    /// Every purchase or restore must be called first and the given Unity Events has to be handled
    /// before calling the next payment method.
    /// </summary>
    public class UnityPurchaseController : MonoBehaviour, IStoreListener, IPurchaseController
    {
        /// <summary>
        /// Set only in OnInitialized. Together with storeExtensionProvider it is what IsInitialized
        /// checks, so store calls stay gated until Unity reports success.
        /// </summary>
        private IStoreController storeController;
        private IExtensionProvider storeExtensionProvider;
        /// <summary>
        /// Kept from OnInitialized, where the deferred-purchase listener is registered on it;
        /// RestorePurchases fetches its own local copy instead of using this field.
        /// </summary>
        private IAppleExtensions appleExtensions;

        /// <summary>
        /// True only when running on Android with the standard module's Android store set to Google
        /// Play.
        /// </summary>
        private bool isGooglePlayStoreSelected;
        /// <summary>
        /// Definitions registered with the builder during initialization. A null or empty set ends
        /// InitializePurchasing early with NoProductsAvailable.
        /// </summary>
        private HashSet<ProductDefinition> startProducts = new HashSet<ProductDefinition>();
        /// <summary>
        /// Keyed by store-specific ID and holding only products the store marks as available to
        /// purchase; UpdateProductList clears and refills it as a whole.
        /// </summary>
        private Dictionary<string, EvtelioProduct> productList = new Dictionary<string, EvtelioProduct>();

        //one time downloadable content
        private List<BonusContentVO> bonusProductList = new List<BonusContentVO>();

        /// <summary>
        /// In-memory form of purchasedItems.ar: at most one entry per store ID, and the file is
        /// rewritten after each addition.
        /// </summary>
        private List<NonConsumableTransactionVO> purchasedSavedProductList = new List<NonConsumableTransactionVO>();

        /// <summary>
        /// The path for local saved temp files under the persistent data path
        /// </summary>
        public string LocalDataPath
        {
            get
            {
                // Both saved lists are JSON files in this folder under the persistent path; the
                // path is rebuilt on every read.
                return Filesystem.Combine(Filesystem.PersistentPath, "TempData");
            }
        }

        #region UnityEvents

        /// <summary>
        /// Occurs when initial process is finished.
        /// </summary>
        public event EventHandler<InitializedEventArgs> OnInitializationCompleted;

        /// <summary>
        /// Occurs when <see cref="FetchAdditionalProducts(HashSet{ProductDefinition})"/> is finished.
        /// </summary>
        public event EventHandler<ProductsFetchedEventArgs> OnProductsFetched;

        /// <summary>
        /// Occurs when a purchase is completed.
        /// </summary>
        public event EventHandler<PurchaseCompletedEventArgs> OnProductPurchaseCompleted;

        /// <summary>
        /// Occurs when <see cref="RestorePurchases"/> is finished.
        /// </summary>
        public event EventHandler<RestoreProductsEventArgs> OnRestoreFinished;

        /// <summary>
        /// Occurs when bonus products are loaded or error occurs
        /// </summary>
        public event EventHandler<System.EventArgs> OnBonusProductsLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the initial IAP products.
        /// To get valid products this must be set to a non empty value, 
        /// after <see cref="IStoreListener.OnInitialized(IStoreController, IExtensionProvider)"/>
        /// is called.
        /// </summary>
        public HashSet<ProductDefinition> StartProducts
        {
            // Read only by InitializePurchasing, so a new value takes effect only on a later call
            // made while the store is not yet initialized.
            get
            {
                return startProducts;
            }
            set
            {
                startProducts = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so callers see each rebuild and share the same
        /// EvtelioProduct entries whose ReceiptId this class changes.
        /// </summary>
        public Dictionary<string, EvtelioProduct> ProductList
        {
            get
            {
                return productList;
            }
        }

        /// <summary>
        /// InitializePurchasing replaces the field with a freshly loaded list, so a reference taken
        /// earlier keeps pointing at the old list.
        /// </summary>
        public List<BonusContentVO> BonusProductList
        {
            get
            {
                return bonusProductList;
            }
        }

        public List<NonConsumableTransactionVO> PurchasedSavedProductList
        {
            get
            {
                // The same list addPurchasedNonConsumableItem appends to and saves.
                return purchasedSavedProductList;
            }
        }

        #endregion

        #region Unity3D Methods

        /// <summary>
        /// Start initializes only when no controller has been stored yet.
        /// </summary>
        private void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (storeController == null)
            {
                // make initialization
                InitializePurchasing();
            }
        }
        #endregion

        #region IPurchaseController

        public void InitializePurchasing()
        {
            // already set up, we're done
            if (IsInitialized())
            {
                return;
            }

            //read bonus and transanction content:
            try
            {
                // A missing file gives an empty list, and any exception while loading does too, so
                // unreadable local data never stops initialization.
                if(Filesystem.FileExists(LocalDataPath, "bonusContent.ar"))
                {
                    LocalBonusContentVO loadedBonusContent = Filesystem.LoadJson<LocalBonusContentVO>(LocalDataPath, "bonusContent.ar");
                    bonusProductList = loadedBonusContent.BonusContents;
                } else
                {
                    bonusProductList = new List<BonusContentVO>();
                }
            } catch
            {
                bonusProductList = new List<BonusContentVO>();
            }

            try
            {
                // Same pattern for saved transactions; UpdateProductList later uses this list to
                // supply receipts on Apple platforms.
                if (Filesystem.FileExists(LocalDataPath, "purchasedItems.ar"))
                {
                    LocalNonConsumableTransactionVO loadedNonConsumableTransactions = Filesystem.LoadJson<LocalNonConsumableTransactionVO>(LocalDataPath, "purchasedItems.ar");
                    purchasedSavedProductList = loadedNonConsumableTransactions.Transactions;
                }
                else
                {
                    purchasedSavedProductList = new List<NonConsumableTransactionVO>();
                }
            }
            catch
            {
                purchasedSavedProductList = new List<NonConsumableTransactionVO>();
            }

            Calladex.RemoteLog.Log("LoadAssets", "Found " + bonusProductList.Count + " bonusContents.");

            // If we have no products to buy
            if ((StartProducts == null) || (StartProducts.Count <= 0))
            {
                // fire error event
                if (OnInitializationCompleted != null)
                {
                    // Raised synchronously with a reason, so Succeeded is false. The local lists
                    // have already been loaded by this point, and Unity is never contacted.
                    OnInitializationCompleted(this, new InitializedEventArgs(InitializationFailureReason.NoProductsAvailable));
                }

                return;
            }

            var module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            var builder = ConfigurationBuilder.Instance(module);
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            // On Android we can determine what store to use (Google Play vs yet to be supported Amazon Play).
            // On IOS or OSX we can just use the Apple Store.
            isGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.androidStore == AndroidStore.GooglePlay;

            // Register all start products
            if ((StartProducts != null) && (StartProducts.Count > 0))
            {
                // Each definition is registered by its store-specific ID, which is also the key
                // productList uses in UpdateProductList and ProcessPurchase.
                foreach (ProductDefinition product in StartProducts)
                {
                    builder.AddProduct(product.storeSpecificId, product.type);
                }
            }

            // Asynchronous: the outcome arrives later through OnInitialized or OnInitializeFailed
            // on this object, which is passed in as the listener.
            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            // Both references come only from OnInitialized, so this stays false before
            // initialization finishes and after a failed attempt.
            return storeController != null && storeExtensionProvider != null;
        }

        /// <summary>
        /// Immediate failures raise OnProductPurchaseCompleted with a null product, so handlers
        /// must accept Product being null. An unknown or unavailable ID reports ProductUnavailable;
        /// an uninitialized store reports PurchasingUnavailable.
        /// </summary>
        public void BuyProductById(string productId)
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    RemoteLog.Log("IAP", string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // The result comes later through ProcessPurchase or OnPurchaseFailed. Handle
                    // it before starting another purchase.
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    RemoteLog.Log("IAP", "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    if (OnProductPurchaseCompleted != null)
                    {
                        OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(null, PurchaseFailureReason.ProductUnavailable));
                    }
                }
            }
            else
            {
                RemoteLog.Log("IAP", "BuyProductID FAIL. Not initialized.");
                if (OnProductPurchaseCompleted != null)
                {
                    OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(null, PurchaseFailureReason.PurchasingUnavailable));
                }
            }
        }

        /// <summary>
        /// Only Apple platforms do real work here. On every other platform OnRestoreFinished
        /// reports success at once.
        /// </summary>
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... report the situation and stop restoring.
                RemoteLog.Log("IAP", "RestorePurchases FAIL. Not initialized.");
                if (OnRestoreFinished != null)
                {
                    OnRestoreFinished(this, new RestoreProductsEventArgs(false));
                }
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // ... begin restoring purchases
                RemoteLog.Log("IAP", "RestorePurchases started ...");

                // Fetch the Apple store-specific subsystem.
                var appleExtensions = storeExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                appleExtensions.RestoreTransactions((result) =>
                {
                    RemoteLog.Log("IAP", "RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                    // After Apple responds, the whole catalogue is scanned. Each available
                    // non-consumable that has a receipt is saved, with existing store IDs skipped.
                    // productList is then rebuilt so the restored receipts reach the cached
                    // entries.
                    foreach (var item in storeController.products.all)
                    {
                        if (item.availableToPurchase && item.hasReceipt && item.definition.type != ProductType.Consumable)
                        {
                            addPurchasedNonConsumableItem(item.definition.storeSpecificId, item.transactionID, item.receipt);
                        }
                    }
                    UpdateProductList();
                    if (OnRestoreFinished != null)
                    {
                        // Passes Apple's own result, which can be false even though the scan above
                        // has already run.
                        OnRestoreFinished(this, new RestoreProductsEventArgs(result));
                    }
                });
            }
            else
            {
                RemoteLog.Log("IAP", "RestorePurchases are not necessary for platform. Current = " + Application.platform);

                // We are not running on an Apple device. No work is necessary to restore purchases.
                if (OnRestoreFinished != null)
                {
                    OnRestoreFinished(this, new RestoreProductsEventArgs(true));
                }
            }
        }

        /// <summary>
        /// The definitions go straight to Unity, and the outcome arrives through one of the two
        /// private callbacks below.
        /// </summary>
        public void FetchAdditionalProducts(HashSet<ProductDefinition> products)
        {
            if (IsInitialized())
            {
                // Fetch the products
                storeController.FetchAdditionalProducts(products, OnFetchAdditionalProductsSucceeded, OnFetchAdditionalProductsFailed);
            }
            else
            {
                RemoteLog.Log("IAP", "FetchAdditionalProducts FAIL. Not initialized.");

                if (OnProductsFetched != null)
                {
                    OnProductsFetched(this, new ProductsFetchedEventArgs(InitializationFailureReason.PurchasingUnavailable));
                }
            }
        }

        private void OnFetchAdditionalProductsSucceeded()
        {
            RemoteLog.Log("IAP", "FetchAdditionalProducts: PASS. Available Products: ");
            // Because the list is rebuilt, the event carries every product currently available,
            // not only the ones just fetched.
            UpdateProductList();

            if (OnProductsFetched != null)
            {
                // The values are copied into a new list, so handlers get a snapshot that later
                // rebuilds do not change.
                OnProductsFetched(this, new ProductsFetchedEventArgs(new List<EvtelioProduct>(ProductList.Values)));
            }
        }

        private void OnFetchAdditionalProductsFailed(InitializationFailureReason reason)
        {
            RemoteLog.Log("IAP", "FetchAdditionalProducts FAIL with reason " + Enum.GetName(typeof(InitializationFailureReason), reason));

            if (OnProductsFetched != null)
            {
                // Built with the reason constructor, so Products is null and Succeeded is false.
                OnProductsFetched(this, new ProductsFetchedEventArgs(reason));
            }
        }

        public Product[] GetAvailableProducts()
        {
            if (IsInitialized())
            {
                // Unlike ProductList, this returns the full catalogue, including products not
                // available to purchase; before initialization it returns null.
                return storeController.products.all;
            }

            return null;
        }

        #endregion

        #region IStoreListener
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            RemoteLog.Log("IAP", "OnInitialized: PASS");

            // Both references are stored before UpdateProductList runs, because that method reads
            // storeController.products.
            storeController = controller;
            storeExtensionProvider = extensions;

            // The Apple extension is requested on every platform; the deferred listener it
            // registers only writes a log line.
            appleExtensions = extensions.GetExtension<IAppleExtensions>();
            appleExtensions.RegisterPurchaseDeferredListener(this.OnDeferred);

            UpdateProductList();

            if (OnInitializationCompleted != null)
            {
                OnInitializationCompleted(this, new InitializedEventArgs(null));
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // The controller references stay null, so IsInitialized remains false and
            // InitializePurchasing can run again.
            RemoteLog.Log("IAP", "OnInitializeFailed InitializationFailureReason:" + error);

            if (OnInitializationCompleted != null)
            {
                OnInitializationCompleted(this, new InitializedEventArgs(error));
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            RemoteLog.Log("IAP", string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));


            // The dictionary indexer requires the purchased product's store ID to have been
            // available at the last UpdateProductList. The cached entry's ReceiptId is set to the
            // transaction ID here.
            ProductList[args.purchasedProduct.definition.storeSpecificId].ReceiptId = args.purchasedProduct.transactionID;
            // Any type other than Consumable is saved locally, keyed by store ID, so it can be
            // matched on later starts.
            if (args.purchasedProduct.definition.type != ProductType.Consumable)
            {
                //store nonconsumables
                addPurchasedNonConsumableItem(args.purchasedProduct.definition.storeSpecificId, args.purchasedProduct.transactionID, args.purchasedProduct.receipt);
            }
            // The event carries a new EvtelioProduct built from the Unity product, not the cached
            // entry updated above, so its ReceiptId is the Unity receipt.
            EvtelioProduct product = EvtelioProduct.CreateFromUnityProduct(args.purchasedProduct);
            if (OnProductPurchaseCompleted != null)
            {
                OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(product, args.purchasedProduct.transactionID));
            }
            // Returning Complete tells Unity IAP that no further confirmation of this purchase is
            // pending.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            RemoteLog.Log("IAP", string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

            if (OnProductPurchaseCompleted != null)
            {
                // Uses the failure constructor, so TransactionId is empty and Reason holds the
                // Unity failure reason.
                OnProductPurchaseCompleted(this, new PurchaseCompletedEventArgs(EvtelioProduct.CreateFromUnityProduct(product), failureReason));
            }
        }

        private void OnDeferred(Product item)
        {
            RemoteLog.Log("IAP", "Purchase deferred: " + item.definition.id);
        }

        #endregion

        #region Private Methods

        private void UpdateProductList()
        {
            // Clearing first drops products that are no longer available. After the clear, the
            // update branch is used only if the catalogue lists the same store ID twice, and then
            // the last one wins.
            productList.Clear();
            RemoteLog.Log("IAP", "Available items:");
            foreach (var item in storeController.products.all)
            {
                if (item.availableToPurchase)
                {
                    if (!productList.ContainsKey(item.definition.storeSpecificId))
                        productList.Add(item.definition.storeSpecificId, EvtelioProduct.CreateFromUnityProduct(item));
                    else
                        productList[item.definition.storeSpecificId] = EvtelioProduct.CreateFromUnityProduct(item);
                    // On Apple platforms, a product the store reports without a receipt takes the
                    // receipt from the saved transactions. Example: if store ID X was saved with
                    // receipt R and the store reports no receipt, productList[X].ReceiptId becomes
                    // R and HasReceipt turns true.
                    if (Application.platform == RuntimePlatform.IPhonePlayer ||
                       Application.platform == RuntimePlatform.OSXPlayer)
                    {
                        if (!item.hasReceipt && purchasedSavedProductList.Any(x => x.StoreId == item.definition.storeSpecificId))
                        {
                            NonConsumableTransactionVO transaction = purchasedSavedProductList.First(x => x.StoreId == item.definition.storeSpecificId);

                            productList[item.definition.storeSpecificId].ReceiptId = transaction.Receipt;
                        }
                    }
                    // Logs each available item's store metadata as one dash-separated line.
                    RemoteLog.Log("IAP", string.Join(" - ", new[]
                        {
                            item.metadata.localizedTitle,
                            item.metadata.localizedDescription,
                            item.metadata.isoCurrencyCode,
                            item.metadata.localizedPrice.ToString(),
                            item.metadata.localizedPriceString,
                            item.transactionID,
                            item.receipt
                            
                        }));
               
                }
            }
        }

        /// <summary>
        /// Logs the cached entries only. A null ReceiptId appears as an empty field, because
        /// string.Join treats null elements as empty strings.
        /// </summary>
        public void PrintProducts()
        {
            if ((productList != null) && (productList.Count > 0))
            {
                RemoteLog.Log("IAP", "Available items:");
                foreach (var item in productList.Values)
                {
                    RemoteLog.Log("IAP", string.Join(" - ", new[]
                        {
                            item.Id,
                            item.Name,
                            item.Description,
                            item.FormattedPrice,
                            item.ReceiptId,
                            item.AvailableToPurchase.ToString()
                        }));
                }
            } else
            {
                RemoteLog.Log("IAP", "No purchaseable items available.");
            }
        }

        /// <summary>
        /// Logs the saved transaction list in the same dash-separated form.
        /// </summary>
        public void PrintLocalSavedPurchasedItems()
        {
            if ((PurchasedSavedProductList != null) && (PurchasedSavedProductList.Count > 0))
            {
                RemoteLog.Log("IAP", "Available local saved purchased items:");
                foreach (var item in PurchasedSavedProductList)
                {
                    RemoteLog.Log("IAP", string.Join(" - ", new[]
                        {
                            item.StoreId,
                            item.Receipt,
                            item.TransactionId
                        }));
                }
            }
            else
            {
                RemoteLog.Log("IAP", "No local saved purchased items available.");
            }
        }

        private void addPurchasedNonConsumableItem(string storeBundleId, string transactionId, string receipt)
        {
            // The first record for a store ID wins; later transactions for that ID are neither
            // stored nor saved.
            if (!PurchasedSavedProductList.Any(x => x.StoreId == storeBundleId))
            {
                PurchasedSavedProductList.Add(new NonConsumableTransactionVO()
                {
                    StoreId = storeBundleId,
                    TransactionId = transactionId,
                    Receipt = receipt
                });
                // The whole list is rewritten to purchasedItems.ar, the same file
                // InitializePurchasing loads.
                ServiceProxy.SaveDataToUserStorage(LocalNonConsumableTransactionVO.FromNonConsumableTransactionList(PurchasedSavedProductList), LocalDataPath, "purchasedItems.ar");
                RemoteLog.Log("IAP", string.Format("add NonConsumable Item: '{0}' to list. ({1} - {2})", storeBundleId, transactionId, receipt));
            }
        }

        public void addBonusContent(string storeBundleId)
        {
            // Deduplicates by StoreBundleId the same way, then rewrites bonusContent.ar with the
            // full list; no event is raised.
            if (!bonusProductList.Any(x => x.StoreBundleId == storeBundleId))
            {
                bonusProductList.Add(new BonusContentVO()
                {
                    StoreBundleId = storeBundleId
                });
                ServiceProxy.SaveDataToUserStorage(LocalBonusContentVO.FromBonusContents(bonusProductList), LocalDataPath, "bonusContent.ar");
            }
        }
        #endregion
    }
}
