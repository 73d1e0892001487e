/*
 * Loads six blocks of park data (categories, parks, coasters, tickets, and coaster and event
 * products), keeps each in a list, and pre-caches the images those lists refer to. At start-up,
 * PrepareData reads each block from a JSON file under TempData. It reloads everything from the
 * backend if the app version changed or the server reports a newer block, and otherwise fetches
 * only ratings. Each Load* method sets a block's requesting and processing flags, and its callback
 * stores and saves the list, queues image URLs and clears the processing flag. A single image
 * queue downloads one URL at a time. FixedUpdate clears a block's requesting flag once all its
 * images are cached, then raises OnDataReady when every block is ready, retrying image caching up
 * to five times after download errors.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using global::Services;
using global::Services.Models;
using global::Services.Requests;
using global::Services.Response;
using global::Services.VO;
using Evtelio.Services.Requests;
using Evtelio.Model;
using Evtelio.Utils;
using Calladex;
using UnityEngine;
#endregion

namespace Evtelio.Services {
    /// <summary>
    /// A Unity component that owns the ApiClient it creates in Start. Its public state is the block
    /// lists, their saved times and two flags per block, which the Load* callbacks and FixedUpdate
    /// update between them.
    /// </summary>
    public class ServiceProxy : MonoBehaviour {

        #region EVENTS

        /// <summary>
        /// Listeners must subscribe before the matching step runs. OnInitialized is raised at the
        /// end of Start, the per-block events when a block's response is stored, OnErrorOccured
        /// when a response is missing or invalid, and OnDataReady either from FixedUpdate or from
        /// updateRatings.
        /// </summary>
        public EventHandler OnInitialized;
        public EventHandler OnDataReady;
        public EventHandler OnCategoriesLoaded;
        public EventHandler OnParksLoaded;
        public EventHandler OnCoastersLoaded;
        public EventHandler OnTicketsLoaded;
        public EventHandler OnErrorOccured;
        public EventHandler OnRequestItterationsExhausted;

        #endregion

        // PROPERTIE

        private ServiceProxy() {
            // With null lists and false flags, IsLoadingReady is false. With MinValue times, any
            // server timestamp compares as newer in PrepareData.
            AvailableCategories    = null;
            AvailableParks         = null;
            AvailableCoasters      = null;
            AvailableTickets       = null;
            AvailableCoasterProducts  = null;
            AvailableEventProducts = null;

            IsRequestingCategories = false;
            IsRequestingParks      = false;
            IsRequestingCoasters   = false;
            IsRequestingTickets    = false;
            IsRequestingProducts   = false;

            IsProcessingCategories = false;
            IsProcessingParks      = false;
            IsProcessingCoasters   = false;
            IsProcessingTickets    = false;
            IsProcessingProducts   = false;

            CategoriesSavedTime = DateTime.MinValue;
            ParksSavedTime      = DateTime.MinValue;
            CoasterSavedTime    = DateTime.MinValue;
            TicketSavedTime     = DateTime.MinValue;
            ProductSaveTime     = DateTime.MinValue;
        }

        /// <summary>
        /// Start assigns this. Requests sent before Start has run would find it null.
        /// </summary>
        public ApiClient             Client { get; private set; }

        /// <summary>
        /// Built again on each read. Every block file is read from and written to this folder.
        /// </summary>
        public string LocalDataPath {
            get { return Filesystem.Combine(Filesystem.PersistentPath, "TempData"); }
        }

        public DateTime                  CategoriesSavedTime { get; private set; }
        public List<CategoryVO>          AvailableCategories { get; private set; }
        /// <summary>
        /// Unlike IsLoadingReady, these *Available checks treat an empty list as not available.
        /// </summary>
        public bool                      CategoriesAvailable => AvailableCategories != null && AvailableCategories.Count > 0;
        public bool IsRequestingCategories { get; private set; }
        public bool IsProcessingCategories { get; private set; }

        public DateTime                  ParksSavedTime { get; private set; }
        public List<ParkVO>              AvailableParks { get; private set; }
        public bool                      ParksAvailable => AvailableParks != null && AvailableParks.Count > 0;
        public bool                      IsRequestingParks { get; private set; }
        public bool                      IsProcessingParks { get; private set; }

        public DateTime                  CoasterSavedTime { get; private set; }
        public List<CoasterVO>           AvailableCoasters { get; private set; }
        public bool                      CoastersAvailable => AvailableCoasters != null && AvailableCoasters.Count > 0;
        public bool                      IsRequestingCoasters { get; private set; }
        public bool                      IsProcessingCoasters { get; private set; }

        public DateTime                  TicketSavedTime { get; private set; }
        public List<TicketVO>            AvailableTickets { get; private set; }
        public bool                      TicketsAvailable => AvailableTickets != null && AvailableTickets.Count > 0;
        public bool                      IsRequestingTickets { get; private set; }
        public bool                      IsProcessingTickets { get; private set; }

        public DateTime                  ProductSaveTime { get; private set; }
        public List<ProductVO>           AvailableCoasterProducts { get; private set; }
        public List<ProductVO>           AvailableEventProducts { get; private set; }
        /// <summary>
        /// Each call goes through AllAvailableProducts, which builds a new concatenated list
        /// whenever both product lists are set.
        /// </summary>
        public bool                      ProductsAvailable => AllAvailableProducts != null && AllAvailableProducts.Count > 0;
        public bool                      IsRequestingProducts { get; private set; }
        public bool                      IsProcessingProducts { get; private set; }
        /// <summary>
        /// If both lists exist, a new list is returned with coaster products first, then event
        /// products. If only one exists, that list itself is returned, not a copy. If neither
        /// exists, the result is null, so callers that iterate it need both lists or one of them
        /// set.
        /// </summary>
        public List<ProductVO>           AllAvailableProducts {
            get {
                if(AvailableCoasterProducts != null && AvailableEventProducts != null) {
                    return AvailableCoasterProducts.Concat(AvailableEventProducts).ToList();
                }

                if(AvailableCoasterProducts != null) {
                    return AvailableCoasterProducts;
                }

                if(AvailableEventProducts != null) {
                    return AvailableEventProducts;
                }

                return null;
            }
        }

        /// <summary>
        /// True only when, for all five blocks, no request or image caching is pending and every
        /// list is non-null. An empty list still counts as ready. A block whose request failed
        /// keeps its requesting flag and a null list, so this stays false.
        /// </summary>
        public bool IsLoadingReady {
            get {
                return !IsRequestingCategories && !IsProcessingCategories && AvailableCategories != null &&
                       !IsRequestingParks      && !IsProcessingParks      && AvailableParks != null &&
                       !IsRequestingCoasters   && !IsProcessingCoasters   && AvailableCoasters != null &&
                       !IsRequestingTickets    && !IsProcessingTickets    && AvailableTickets != null &&
                       !IsRequestingProducts   && !IsProcessingProducts   && AvailableCoasterProducts != null && AvailableEventProducts != null;
            }
        }

        /// <summary>
        /// A FIFO of image URLs filled by the Load* callbacks and requestAssetImg, and drained one
        /// entry at a time by processQueue. The same URL can be queued more than once.
        /// </summary>
        private Queue<String> imgRequestQueue = new Queue<string>();
        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        // INIT SEQUENCE
        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        private string currVersion = string.Empty;

        /// <summary>
        /// Compares the running build's version with the one stored after the last full load. On a
        /// first run, the default "0.0.0" differs from any real build, for example "1.4.12", so
        /// this returns true. Before Start has set currVersion it is empty, which also returns
        /// true.
        /// </summary>
        public bool needDataReload () {
            var appStoredVersion = PlayerPrefs.GetString("lastAppVersion", "0.0.0");

            if (currVersion != appStoredVersion) {
                return true;
            }

            return false;
        }

        protected void Start() {
            var versionInfo = global::UBS.BuildVersion.Load();
            // Joins major, minor and build with dots, for example 1, 4 and 12 become "1.4.12".
            // This is the string later written to "lastAppVersion".
            currVersion = string.Format("{0}.{1}.{2}", versionInfo.major, versionInfo.minor, versionInfo.build);

            // The client lives on a child GameObject under this proxy, so all requests below go
            // through it.
            Client = this.CreateGameObjectWithComponent<ApiClient>("ApiClient");
            Client.Inject(null);

            // Raised only after Client exists, so handlers may call PrepareData from here.
            if (OnInitialized != null) {
                OnInitialized(this, new EventArgs());
            }
        }

        protected void OnEnable() {
        }

        /// <summary>
        /// Schaut ob alle Ressourecn vorhanden sind.
        /// here we are check if all Assets (images) are loaded and if all products are available and ready.
        /// </summary>
        protected void FixedUpdate() {

            // Stops all work once five image-retry rounds are used or everything is ready. Because
            // of this early return, OnDataReady fires once per load cycle, not on every tick.
            if(curRequestItterations >= 5 || IsLoadingReady) {
                return;
            }

            // An image download failed. The queue is emptied and a full re-enqueue of every
            // block's images is handed to Timer.Start, which runs as a coroutine with 5.0f. Each
            // failed round uses up one of the five rounds.
            if(imgRequestErrorOccured) {
                StartCoroutine(Timer.Start(5.0f, requestAssetImg));
                imgRequestQueue.Clear();
                imgRequestErrorOccured = false;
                curRequestItterations++;

                RemoteLog.Log("LoadAssets", "Asset cache has get an error. Retry asset image caching. Itteration: " + curRequestItterations);

                // Raised only on the round that brings the counter to exactly 5. After that, the
                // top check keeps FixedUpdate idle.
                if(curRequestItterations == 5 && OnRequestItterationsExhausted != null) {
                    RemoteLog.Log("LoadAssets", "All request itteretions (" + 5 + ") exhausted. Aboard requests!");
                    OnRequestItterationsExhausted(this, new EventArgs());
                }
            } else {
                // A block is checked only after its response has been handled (processing false)
                // and its list exists. A single uncached URL returns from the whole FixedUpdate.
                // That means later blocks in the order categories, parks, coasters, tickets,
                // products wait until this one is fully cached.
                if(IsRequestingCategories && !IsProcessingCategories && AvailableCategories != null) {
                    foreach(var cat in AvailableCategories) {
                        if(ImageCache.Instance.ContainsUrl(cat.ImageUrl) == false) {
                            return;
                        }
                    }

                    RemoteLog.Log("LoadAssets", "All CATEGORY image assets complete cached.");
                    IsRequestingCategories = false;
                }

                if(IsRequestingParks && !IsProcessingParks && AvailableParks != null) {
                    foreach(var park in AvailableParks) {
                        if(ImageCache.Instance.ContainsUrl(park.LogoUrl) == false) {
                            return;
                        }
                    }

                    RemoteLog.Log("LoadAssets", "All PARK image assets complete cached.");
                    IsRequestingParks = false;
                }

                if(IsRequestingCoasters && !IsProcessingCoasters && AvailableCoasters != null) {
                    foreach(var coaster in AvailableCoasters) {
                        if(ImageCache.Instance.ContainsUrl(coaster.ImageUrl) == false) {
                            return;
                        }
                    }

                    RemoteLog.Log("LoadAssets", "All COSTER image assets complete cached.");
                    IsRequestingCoasters = false;
                }

                // A ticket counts as cached only when its Overview, Selection and Ticket images
                // are all in the cache.
                if(IsRequestingTickets && !IsProcessingTickets && AvailableTickets != null) {
                    foreach(var ticket in AvailableTickets) {
                        if(ImageCache.Instance.ContainsUrl(ticket.Images.Overview) == false ||
                           ImageCache.Instance.ContainsUrl(ticket.Images.Selection) == false ||
                           ImageCache.Instance.ContainsUrl(ticket.Images.Ticket) == false) {
                            return;
                        }
                    }

                    RemoteLog.Log("LoadAssets", "All TICKETS image assets complete cached.");
                    IsRequestingTickets = false;
                }

                // Only BOUGHT products are checked, and only their Overview and Selection images,
                // matching what was queued for caching.
                if(IsRequestingProducts && !IsProcessingProducts && AllAvailableProducts != null) {
                    foreach(var product in AllAvailableProducts) {
                        if(product.State != ProductState.BOUGHT) {
                            continue;
                    	}

                        if(ImageCache.Instance.ContainsUrl(product.Images.Overview) == false ||
                           ImageCache.Instance.ContainsUrl(product.Images.Selection) == false) {
                            return;
                        }
                    }

                    RemoteLog.Log("LoadAssets", "All PRODUCTS image assets complete cached.");
                    IsRequestingProducts = false;
                }

                // Reached on the tick when the last requesting flag clears. The version is written
                // only here, so an interrupted full load is repeated on the next start by
                // needDataReload.
                if(IsLoadingReady) {
                    Resources.UnloadUnusedAssets();
                    PlayerPrefs.SetString("lastAppVersion", currVersion);
                    PlayerPrefs.Save();

                    if (OnDataReady != null) {
                        OnDataReady(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Refills the queue with every image URL of all five blocks and restarts downloading. It
        /// iterates each list directly, so it relies on all lists, and at least one product list,
        /// being set.
        /// </summary>
        protected void requestAssetImg() {
        	foreach(var cat in AvailableCategories) {
       	        imgRequestQueue.Enqueue(cat.ImageUrl);
            }

            foreach(var park in AvailableParks) {
                imgRequestQueue.Enqueue(park.LogoUrl);
            }

            foreach(var coaster in AvailableCoasters) {
                imgRequestQueue.Enqueue(coaster.ImageUrl);
            }
            
            foreach(var ticket in AvailableTickets) {
                imgRequestQueue.Enqueue(ticket.Images.Overview);
                imgRequestQueue.Enqueue(ticket.Images.Selection);
                imgRequestQueue.Enqueue(ticket.Images.Ticket);
            }

            // AvailableProducts
            foreach(var product in AllAvailableProducts) {
                // Skips unbought products so only their images are left out, the same rule
                // FixedUpdate uses when it checks the cache.
                if(product.State != ProductState.BOUGHT) {
                    continue;
                }

                imgRequestQueue.Enqueue(product.Images.Overview);
                imgRequestQueue.Enqueue(product.Images.Selection);
            }

            // Starts the download chain. If an image is still in flight, mutex makes this a no-op
            // and the chain continues from waitForNextRequest.
            processQueue();
        }

        /// <summary>
        /// Starts at most one download at a time. The callback CheckImgLoading, after a 0.2 s
        /// pause, releases mutex and calls back here. For example, 10 queued URLs load one after
        /// another with nine or more pauses between them.
        /// </summary>
        private void processQueue() {
     		if(imgRequestQueue.Count > 0 && !mutex) {
                mutex = true;
                var url = imgRequestQueue.Dequeue();
                // The URL is already dequeued, so a failed download is not put back here. The
                // retry goes through the error flag and requestAssetImg.
                ImageLoader.GetImage(url, CheckImgLoading);
            }
        }

        /// <summary>
        /// True from the moment a download starts until waitForNextRequest finishes its pause. It
        /// serializes every call to processQueue.
        /// </summary>
        private bool mutex = false;

        /// <summary>
        /// Hat der User im Local Storage einen Zeitstempel zum Update.
        /// If the user has a timestamp in the local storage for all blocks in the database
        /// </summary>
        public void PrepareData() {


            // -------------------------------------
            // Load network data from local storage
            // -------------------------------------
            try {
                // Each block file is read on its own: a missing or unreadable file leaves only
                // that block null with MinValue. The other blocks keep their stored data.
                if(Filesystem.FileExists(LocalDataPath, "categories.ar")) {
                    var storedData = Filesystem.LoadJson<LocalCategoriesVO>(LocalDataPath, "categories.ar");
                    AvailableCategories = storedData.Categories;
                    CategoriesSavedTime = storedData.SavedAt;
                } else {
                    AvailableCategories = null;
                    CategoriesSavedTime = DateTime.MinValue;
                }

            } catch(Exception) {
                AvailableCategories = null;
                CategoriesSavedTime = DateTime.MinValue;
            }


            try {
                if(Filesystem.FileExists(LocalDataPath, "parks.ar")) {
                    var storedData = Filesystem.LoadJson<LocalParksVO>(LocalDataPath, "parks.ar");
                    AvailableParks = storedData.Parks;
                    ParksSavedTime = storedData.SavedAt;
                } else {
                    AvailableParks = null;
                    ParksSavedTime = DateTime.MinValue;
                }

            } catch(Exception) {
                AvailableParks = null;
                ParksSavedTime = DateTime.MinValue;
            }

            try {
                if(Filesystem.FileExists(LocalDataPath, "coasters.ar")) {
                    var storedData = Filesystem.LoadJson<LocalCoastersVO>(LocalDataPath, "coasters.ar");
                    AvailableCoasters = storedData.Coasters;
                    CoasterSavedTime = storedData.SavedAt;
                } else {
                    AvailableCoasters = null;
                    CoasterSavedTime = DateTime.MinValue;
                }

            } catch(Exception) {
                AvailableCoasters = null;
                CoasterSavedTime = DateTime.MinValue;
            }

            try {
                if(Filesystem.FileExists(LocalDataPath, "tickets.ar")) {
                    var storedData = Filesystem.LoadJson<LocalTicketsVO>(LocalDataPath, "tickets.ar");
                    AvailableTickets = storedData.Tickets;
                    TicketSavedTime = storedData.SavedAt;
                } else {
                    AvailableTickets = null;
                    TicketSavedTime = DateTime.MinValue;
                }

            } catch(Exception) {
                AvailableTickets = null;
                TicketSavedTime = DateTime.MinValue;
            }

            // Both product files write ProductSaveTime. The events file comes second, so its time
            // wins, and a missing or unreadable events file resets it to MinValue.
            try {
                if(Filesystem.FileExists(LocalDataPath, "videos.ar")) {
                    var storedData = Filesystem.LoadJson<LocalProductsVO>(LocalDataPath, "videos.ar");
                    AvailableCoasterProducts = storedData.Products;
                    ProductSaveTime = storedData.SavedAt;
                } else {
                    AvailableCoasterProducts = null;
                    ProductSaveTime = DateTime.MinValue;
                }

            } catch(Exception) {
                AvailableCoasterProducts = null;
            }
                      
            try {
                if(Filesystem.FileExists(LocalDataPath, "events.ar")) {
                    var storedData = Filesystem.LoadJson<LocalProductsVO>(LocalDataPath, "events.ar");
                    AvailableEventProducts = storedData.Products;
                    ProductSaveTime = storedData.SavedAt;
                } else {
                    AvailableEventProducts = null;
                    ProductSaveTime = DateTime.MinValue;
                }

            } catch(Exception) {
                AvailableEventProducts = null;
                ProductSaveTime = DateTime.MinValue;
            }


            // A version change forces a full reload whatever the stored timestamps say, because
            // the stored files may not suit the new build.
            if (needDataReload()) {
                RemoteLog.Log("LoadAssets", "App update detected! Force data reload.");
                ReloadAllDataBlocksFromBackend();

            } else {
                // The reply arrives asynchronously. If it is null, nothing further is started
                // here, so neither OnDataReady nor a reload follows from this call.
                SendUpdateStatusRequest(delegate(UpdateStatusVO result) {
                    if(result != null) {
                        // A block counts as stale when the server time is strictly later than the
                        // local one. For example, saved at 10:00:00 and server at 10:00:05 gives 5
                        // s > 0, so everything reloads. A missing file's MinValue always counts as
                        // stale. Product data is compared against result.Video.
                        if((result.Category - CategoriesSavedTime).TotalSeconds > 0 ||
                           (result.Park - ParksSavedTime).TotalSeconds > 0 ||
                           (result.Coaster - CoasterSavedTime).TotalSeconds > 0 ||
                           (result.Ticket - TicketSavedTime).TotalSeconds > 0 ||
                           (result.Video - ProductSaveTime).TotalSeconds > 0) {
                            // Any stale block reloads all five, not just the stale one.
                            ReloadAllDataBlocksFromBackend();

                            } else {
                                RemoteLog.Log("LoadAssets", "Local data are up to date, load ratings.");
                                // On this path the lists come from disk and no requesting flag is
                                // set, so FixedUpdate never raises OnDataReady. updateRatings
                                // raises it instead.
                                updateRatings();
                            }
                    }
                });
            }
        }

        /// <summary>
        /// Nulls every list first, so IsLoadingReady stays false until each new response is stored.
        /// The five requests are started back to back without waiting, and their callbacks may
        /// finish in any order.
        /// </summary>
        public void ReloadAllDataBlocksFromBackend() {
            RemoteLog.Log("LoadAssets", "Missing or old data, load new dataset from server.");
            AvailableCategories      = null;
            AvailableParks           = null;
            AvailableCoasters        = null;
            AvailableTickets         = null;
            AvailableCoasterProducts = null;
            AvailableEventProducts   = null;

            LoadCategories();
            LoadCoasters();
            LoadTickets();
            LoadProducts();
            LoadParks();
        }

        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        // LOAD UPDATE STATUS
        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        public void SendUpdateStatusRequest(Action<UpdateStatusVO> responseCallback) {
            // The callback always receives a value: the response model's payload, or null when the
            // response or its model is missing.
            var request = new UpdateStatusGetRequest(TargetEnvironment.Production);
            request.OnRequestFinishedHandler += response => {
                if(response != null && response.Model != null) {
                    if(responseCallback != null) {
                        responseCallback(response.Model.Response);
                    }
                } else {
                    if(responseCallback != null) {
                        responseCallback(null);
                    }
                }
            };

            Client.StartRequest(request);
        }

        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        // LOAD DATA BLOCKS
        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        public static void SaveDataToUserStorage<T>(T data, string path, string filename) {
            // The target folder is created on demand before writing, so the first save after
            // install works without a separate setup step.
            var tempDataPath = Filesystem.Combine(Filesystem.PersistentPath, path);

            if(Filesystem.DirectoryExists(tempDataPath) == false) {
                Filesystem.CreateDirectory(tempDataPath, true);
            }

            Filesystem.SaveJson<T>(ref data, tempDataPath, filename, true, true);
        }

    	/// <summary>
    	/// The requesting and processing flags are set before StartRequest so that IsLoadingReady
    	/// is already false by the time the reply arrives. The callback clears processing in every
    	/// case, and FixedUpdate later clears requesting once images are cached.
    	/// </summary>
    	protected void LoadCategories() {
            var request = new CategoriesGetRequest(TargetEnvironment.Production);
            request.OnRequestFinishedHandler += response => {
                if(response != null && response.Model != null) {
                    var model = response.Model;
                    var categories = model.Response;
                    // The list is stored, written to categories.ar and stamped with the current
                    // UTC time. This timestamp is what PrepareData later compares with the
                    // server's category time.
                    AvailableCategories = categories;
                    var localData = LocalCategoriesVO.FromCategories(AvailableCategories);
                    SaveDataToUserStorage<LocalCategoriesVO>(localData, LocalDataPath, "categories.ar");
                    CategoriesSavedTime = DateTime.UtcNow;
                	// We need to collect all image urls to cache them.
                	foreach(var category in categories) {
                        imgRequestQueue.Enqueue(category.ImageUrl);
        	        }

	                // Begins downloading the newly queued URLs. Other blocks' callbacks may add to
	                // the same queue while this runs.
	                processQueue();
	                RemoteLog.Log("LoadAssets", "Get " + categories.Count + " CATEGORIES from Backend.");

                    if(OnCategoriesLoaded != null) {
                        OnCategoriesLoaded(this, new EventArgs());
                    }
                } else {
                    if(OnErrorOccured != null) {
                        OnErrorOccured(this, new EventArgs());
                    }
                }

                // Cleared on success and on failure alike. After a failure, the list stays null
                // and IsRequestingCategories stays true, so FixedUpdate skips the block.
                IsProcessingCategories = false;
            };

            IsRequestingCategories = true;
            IsProcessingCategories = true;
            Client.StartRequest(request);
        }

        protected void LoadParks() {
            // Asks for at most 100 parks. Only the returned Parks list is kept and saved.
            var request = new ParksGetRequest(TargetEnvironment.Production) { Limit = 100 };
            request.OnRequestFinishedHandler += response => {
                if(response != null && response.Model != null) {
                    var model = response.Model;
                    var parks = model.Response;
                    AvailableParks = parks.Parks;
                    var localData = LocalParksVO.FromParks(AvailableParks);
                    SaveDataToUserStorage<LocalParksVO>(localData, LocalDataPath, "parks.ar");
                    ParksSavedTime = DateTime.UtcNow;
                	// We need to collect all image urls to cache them.
                	foreach(var park in parks.Parks) {
                        imgRequestQueue.Enqueue(park.LogoUrl);
        	        }

	                processQueue();
	                RemoteLog.Log("LoadAssets", "Get " + AvailableParks.Count + " PARKS from Backend.");
                    
                    if(OnParksLoaded != null) {
                        OnParksLoaded(this, new EventArgs());
                    }
                } else {
                    if(OnErrorOccured != null) {
                        OnErrorOccured(this, new EventArgs());
                    }
                }

                IsProcessingParks = false;
            };

            IsRequestingParks = true;
            IsProcessingParks = true;
            Client.StartRequest(request);
        }

        /// <summary>
        /// Lädt alle Coaster Daten
        /// </summary>
        protected void LoadCoasters() {
            // Same flow as LoadParks for coasters: store, save coasters.ar, stamp the time, queue
            // each ImageUrl, then raise OnCoastersLoaded.
            var request = new CoastersGetRequest(TargetEnvironment.Production) { Limit = 100 };
            request.OnRequestFinishedHandler += response => {
                if(response != null && response.Model != null) {
                    var model = response.Model;
                    var coasters = model.Response;
                    AvailableCoasters = coasters.Coasters;
                    var localData = LocalCoastersVO.FromCoasters(AvailableCoasters);
                    SaveDataToUserStorage<LocalCoastersVO>(localData, LocalDataPath, "coasters.ar");
                    CoasterSavedTime = DateTime.UtcNow;
                	// We need to collect all image urls to cache them.
                	foreach (var coaster in coasters.Coasters) {
                        imgRequestQueue.Enqueue(coaster.ImageUrl);
        	        }

	                processQueue();
	                RemoteLog.Log("LoadAssets", "Get " + AvailableCoasters.Count + " COSTER from Backend.");

                    if(OnCoastersLoaded != null) {
                        OnCoastersLoaded(this, new EventArgs());
                    }
                } else {
                    if(OnErrorOccured != null) {
                        OnErrorOccured(this, new EventArgs());
                    }
                }

                IsProcessingCoasters = false;
            };

            IsRequestingCoasters = true;
			IsProcessingCoasters = true;
            Client.StartRequest(request);
        }

         /// <summary>
         /// Lädt alle Ticket Daten
         /// </summary>
        protected void LoadTickets() {
            // Each ticket contributes three image URLs to the queue, the same three that
            // FixedUpdate checks.
            var request = new TicketsGetRequest(TargetEnvironment.Production) { Limit = 100 };
            request.OnRequestFinishedHandler += response => {
                if(response != null && response.Model != null) {
                    var model = response.Model;
                    var tickets = model.Response;
                    AvailableTickets = tickets.Tickets;
                    var localData = LocalTicketsVO.FromTickets(AvailableTickets);
                    SaveDataToUserStorage<LocalTicketsVO>(localData, LocalDataPath, "tickets.ar");
                    TicketSavedTime = DateTime.UtcNow;
                	// We need to collect all image urls to cache them.
                	foreach(var ticket in tickets.Tickets) {
                        imgRequestQueue.Enqueue(ticket.Images.Overview);
                        imgRequestQueue.Enqueue(ticket.Images.Selection);
                        imgRequestQueue.Enqueue(ticket.Images.Ticket);
        	        }

	                processQueue();
	                RemoteLog.Log("LoadAssets", "Get " + AvailableTickets.Count + " TICKETS from Backend.");

                    if(OnTicketsLoaded != null) {
                        OnTicketsLoaded(this, new EventArgs());
                    }
                } else {
                    if(OnErrorOccured != null) {
                        OnErrorOccured(this, new EventArgs());
                    }
                }

                IsProcessingTickets = false;
            };

            IsRequestingTickets = true;
			IsProcessingTickets = true;
            Client.StartRequest(request);
        }

         /// <summary>
         /// Lädt alle Produkt Daten
         /// </summary>
        protected void LoadProducts() {
            // Products are requested for this device's user id with ArchivedVideos set to 1. The
            // response must also pass IsValid before it is used.
            var request = new ProductsGetRequest(TargetEnvironment.Production) { UserId = EvtelioGame.Instance.UniqueUserDiviceId, ArchivedVideos = 1, Limit = 100 };
            request.OnRequestFinishedHandler += response => {
                // One response feeds both product lists. Products whose GroupType is neither
                // Coaster nor Event are left out of both lists and both files.
                if(response != null && response.Model != null && response.Model.IsValid()) {
                    var model = response.Model;
                    var products = model.Response;

                    // coaster videos
                    AvailableCoasterProducts = products.Products.Where(o => o.GroupType == ProductGroupType.Coaster).ToList();

                    // Coaster products are saved to videos.ar, and event products to events.ar
                    // below. PrepareData reads the two files back into the matching lists.
                    var localData = LocalProductsVO.FromProducts(AvailableCoasterProducts);
                    SaveDataToUserStorage<LocalProductsVO>(localData, LocalDataPath, "videos.ar");

                    // event videos
                    AvailableEventProducts = products.Products.Where(o => o.GroupType == ProductGroupType.Event).ToList();
                    // localData is reused here. From now on it holds the event products, and its
                    // SavedAt becomes ProductSaveTime further down.
                    localData = LocalProductsVO.FromProducts(AvailableEventProducts);
                    SaveDataToUserStorage<LocalProductsVO>(localData, LocalDataPath, "events.ar");

                	// We need to collect all image urls to cache them.
                	foreach(var product in AllAvailableProducts) {
                        // Only bought products get their Overview and Selection images cached.
                        if(product.State != ProductState.BOUGHT) {
                            continue;
                	    }

                        imgRequestQueue.Enqueue(product.Images.Overview);
                        imgRequestQueue.Enqueue(product.Images.Selection);
        	        }

	                processQueue();
	                RemoteLog.Log("LoadAssets", "Get " + products.Products.Count + " PRODUCTS from Backend.");
                    // The product time is taken from the saved events data rather than from
                    // DateTime.UtcNow, unlike the other blocks.
                    ProductSaveTime = localData.SavedAt;
                } else {
                    if(OnErrorOccured != null) {
                        OnErrorOccured(this, new EventArgs());
                    }
                }

                // As in the other loaders, processing clears in every case. This block has no
                // separate loaded event; completion shows only through IsLoadingReady and
                // OnDataReady.
                IsProcessingProducts = false;
            };

            // The product block stays requesting until FixedUpdate finds every bought product's
            // images cached.
            IsRequestingProducts = true;
            IsProcessingProducts = true;
            Client.StartRequest(request);
        }

        /// <summary>
        /// Lädt nur die Raiting Daten nach nach einem Status Update ob diese neu sind.
        /// </summary>
        private void updateRatings() {
            // Fetches the ratings for this device's user id, at most 100, and attaches them to
            // products already loaded from disk.
            var request = new RatingsGetRequest(TargetEnvironment.Production) { UserId = EvtelioGame.Instance.UniqueUserDiviceId, Limit = 100 };
            request.OnRequestFinishedHandler += response => {
                if(response != null && response.Model != null && response.Model.IsValid()) {
                    // Each rating is matched to a product by VideoId against the product Id across
                    // both lists. Ratings with no matching product are ignored.
                    foreach(RatingVO rating in response.Model.Response.Ratings) {
                        ProductVO p = AllAvailableProducts.FirstOrDefault(x => x.Id == rating.VideoId);
                        if(p != null) {
                            p.Rating = rating;
                        }
                    }

                    RemoteLog.Log("LoadAssets", "Update " + response.Model.Response.Ratings.Count + " Raitings from Backend.");

                    // Update local storage with new ratings.
                    SaveDataToUserStorage<LocalProductsVO>(LocalProductsVO.FromProducts(AvailableEventProducts), LocalDataPath, "events.ar");
                    // Both product files are written again so the new ratings persist, even when
                    // only one list changed.
                    SaveDataToUserStorage<LocalProductsVO>(LocalProductsVO.FromProducts(AvailableCoasterProducts), LocalDataPath, "videos.ar");

                    // This is how listeners learn the data is ready when no reload was needed.
                    if(OnDataReady != null) {
                        OnDataReady(this, new EventArgs());
                    }
                } else {
                    if(OnErrorOccured != null) {
                        OnErrorOccured(this, new EventArgs());
                    }
                }
            };

            // The request goes through the client of the game-wide ServiceProxy instance.
            EvtelioGame.Instance.ServiceProxy.Client.StartRequest(request);
        }

        /// <summary>
        /// Called by ImageLoader for each finished download, whether it succeeded or not.
        /// </summary>
        private void CheckImgLoading(ImageLoaderResult image) {
            // An invalid image only raises the flag. FixedUpdate handles it on its next tick by
            // starting a new retry round.
            if(!image.IsValid()) {
                imgRequestErrorOccured = true;
            }

            // The queue keeps draining even after a failure. The 0.2 s pause spaces out downloads
            // before the next one starts.
            StartCoroutine(waitForNextRequest(0.2f));
        }

        /// <summary>
        /// Set by CheckImgLoading and cleared by FixedUpdate once the retry is scheduled.
        /// </summary>
        private bool imgRequestErrorOccured = false;
        /// <summary>
        /// Counts failed image rounds. It is never reset, so the five rounds cover the component's
        /// whole lifetime.
        /// </summary>
        private int curRequestItterations = 0;
        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        // HELPER
        // * * * * * * * * * * * * * * * * * * * * * * * * * * //
        protected T CreateGameObjectWithComponent<T>(string objectName = null) where T : MonoBehaviour {
            // With a null or empty name, Unity's default GameObject name is used.
            GameObject go;

            if(!string.IsNullOrEmpty(objectName)) {
                go = new GameObject(objectName);
            } else {
                go = new GameObject();
            }

            var component = go.AddComponent<T>();
            // Parenting to the proxy's transform keeps the created object, such as the ApiClient,
            // in the proxy's hierarchy and destroys it along with the proxy.
            component.transform.parent = this.transform;
            return component;
        }

        /// <summary>
        /// Runs as a coroutine on this component, so stopping or disabling the component can halt
        /// the download chain.
        /// </summary>
        private IEnumerator waitForNextRequest(float t) {
            yield return new WaitForSeconds(t);
            // Releasing mutex before calling processQueue lets that call dequeue the next URL. If
            // the order were reversed, processQueue would see mutex still set and the chain would
            // stop.
            mutex = false;
            processQueue();
        }
    }
}
