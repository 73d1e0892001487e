/*
 * Drives one film's detail screen as a small state machine: every assignment to State runs
 * OnViewStateChanged, which shows exactly one layout panel and sets which of the shared buttons
 * are visible and clickable. OnDataChanged reads the current ProductVO and caches purchase, store
 * and download flags that the Default layout later consults. Button handlers move the view from
 * Default to the Wifi or Cardboard questions, then to Buffering once playback starts, or to
 * Downloading while a file loads. DownloadTools and purchaser events, subscribed in OnEnable and
 * removed in OnDisable, keep those flags current and return the view to Default when a download
 * finishes or aborts. After a full viewing, OnVideoEnded can open the AfterVideo panel, where the
 * user's own star rating is chosen and posted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;
using Evtelio.Purchase.Event;
using Evtelio.Purchase;
using UnityEngine.Purchasing;
using Evtelio.Event;
using Evtelio.Utils;
using Evtelio.Services.GoogleAnalytics;
using Evtelio.Services.Requests;
using Services;
using Services.VO;
using Calladex;

namespace Evtelio.UI
{
    /// <summary>
    /// Every handler re-reads the current product through TryGetDataAs&lt;ProductVO&gt;() instead
    /// of keeping its own copy, and most of them stop or throw when that returns null.
    /// </summary>
    public class VideoContentPreview : BaseViewObject
    {
        [SerializeField]
        private Image DetailImage;

        [SerializeField]
        private Text Headine;

        [SerializeField]
        private Text Description;

        [SerializeField]
        private Text RatingNumber;

        [SerializeField]
        private Button BuyButton;

        [SerializeField]
        private Text BuyButtonText;

        /// <summary>
        /// Its length sets the star scale: an average in 0..1 is multiplied by it, so with five
        /// images an average of 0.55 gives ceil(2.75) = 3 full stars.
        /// </summary>
        [SerializeField]
        private Image[] StarRating;

        [SerializeField]
        private Sprite RatingStarEmpty;

        [SerializeField]
        private Sprite RatingStarFull;

        [SerializeField]
        private Button PlayButton;

        [SerializeField]
        private Button PlayTrailerButton;

        [SerializeField]
        private Button ReplayButton;

        [SerializeField]
        private Button DownloadButton;

        [SerializeField]
        private Button AcceptButton;

        [SerializeField]
        private Button CancelButton;

        [SerializeField]
        private Button DeleteButton;

        [SerializeField]
        private Button ShareButton;

        [SerializeField]
        private Image PlayButtonImage;

        [SerializeField]
        private Image PlayTrailerButtonImage;

        [SerializeField]
        private Image DownloadButtonImage;

        [SerializeField]
        private Text DownloadButtonSizeText;

        [SerializeField]
        private Text PlayTrailerButtonText;

        [SerializeField]
        private Image AcceptButtonImage;

        [SerializeField]
        private Image CancelButtonImage;

        [SerializeField]
        private Image DeleteButtonImage;

        [SerializeField]
        private Image ReplayButtonImage;

        [SerializeField]
        private Image ShareButtonImage;

        [SerializeField]
        private GameObject DefaultLayout;

        [SerializeField]
        private GameObject DownloadLayout;

        [SerializeField]
        private GameObject WifiLayout;

        [SerializeField]
        private GameObject CardboardLayout;

        [SerializeField]
        private GameObject BufferingLayout;

        [SerializeField]
        private GameObject WarningLayout;

        [SerializeField]
        private GameObject AfterVideoLayout;

        [SerializeField]
        private Text DownloadHeadline;

        [SerializeField]
        private Text DownloadDescription;

        [SerializeField]
        private Text CardboardHeadline;

        [SerializeField]
        private Text CardboardDescription;

        [SerializeField]
        private Text BufferingHeadline;

        [SerializeField]
        private Text BufferingDescription;

        [SerializeField]
        private Text WifiHeadline;

        [SerializeField]
        private Text WifiDescription;

        [SerializeField]
        private Text WarningHeadline;

        [SerializeField]
        private Text WarningDescription;

        /// <summary>
        /// UpdateDownloadProgress changes only offsetMax.x, moving the bar's right edge between 20
        /// and 311 to show progress.
        /// </summary>
        [SerializeField]
        private RectTransform ProgressBarGameObject;

        [SerializeField]
        private Text AfterVideoHeadlineText;

        [SerializeField]
        private Text AfterVideoDescriptionText;

        /// <summary>
        /// The entry count is both the scale for the user's own rating and the highest value
        /// UpdateAfterVideoRating accepts; the value sent to the server is full stars divided by
        /// this count.
        /// </summary>
        [SerializeField]
        private Image[] AfterVideoStarRating;

        [SerializeField]
        private Sprite AfterVideoRatingStarEmpty;

        [SerializeField]
        private Sprite AfterVideoRatingStarFull;


        [SerializeField]
        private Button AfterVideoCancelButton;

        [SerializeField]
        private Text AfterVideoCancelButtonText;

        [SerializeField]
        private Button AfterVideoSendButton;

        [SerializeField]
        private Text AfterVideoSendButtonText;

        /// <summary>
        /// Each value except None matches one layout GameObject that OnViewStateChanged activates
        /// on its own; None is only the starting value, and passing it to OnViewStateChanged
        /// throws.
        /// </summary>
        public enum ViewState
        {
            None = -1,
            Default = 0,
            Wifi = 1,
            Buffering = 2,
            Downloading = 3,
            Cardboard = 4,
            Warning = 5,
            AfterVideo = 6
        }

        /// <summary>
        /// Write through State rather than this field, so the layouts and buttons follow the
        /// change.
        /// </summary>
        private ViewState state = ViewState.None;

        /// <summary>
        /// Read from DownloadTools in OnDataChanged and kept current by the delete, abort and
        /// finish events; in the Default layout it chooses between the Delete and Download buttons.
        /// </summary>
        private bool hasDownloadedVideo;

        /// <summary>
        /// True when the product carries StoreBundleIDs; together with isPurchased it decides
        /// whether the Default layout shows the Buy and trailer buttons or the play buttons.
        /// </summary>
        private bool isPurchaseableProduct = false;

        private bool isPurchased;

        /// <summary>
        /// True only when the purchaser is initialized and lists the product's store id; when it is
        /// false, the Buy button shows an error label and stays disabled.
        /// </summary>
        private bool isProductAvaiableInStore = false;

        /// <summary>
        /// Set when a full film, not a trailer, ends and cleared by UpdateWithData; while it is
        /// true, the Default layout shows Replay and Share instead of Play, Download and Delete.
        /// </summary>
        private bool hasAlreadyPlayedVideo = false;

        private ShareFunction shareComponent;

        /// <summary>
        /// Holds the newest CycleText run; CycleText overwrites it each time it restarts itself, so
        /// OnViewStateChanged can stop the chain on any state change.
        /// </summary>
        private Coroutine textCoroutine; // status text cycle coroutine

        /// <summary>
        /// Tells OnAcceptButtonClicked what the Wifi question was asked for: true (set by the
        /// Download button) starts a download, and false (set by Play or Trailer) continues to
        /// playback.
        /// </summary>
        private bool downloadAfterWifiQuestion;

        /// <summary>
        /// The setter always calls OnViewStateChanged, even when the value is unchanged, so
        /// assigning the same state again refreshes the buttons and restarts any status-text cycle.
        /// </summary>
        public ViewState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                OnViewStateChanged(state);
            }
        }

        /// <summary>
        /// Throws MissingFieldException on the first unassigned inspector reference, then fills the
        /// fixed localized texts; the two star arrays are checked for being empty rather than null.
        /// Unity runs Start after the first OnEnable, so the event subscriptions already exist when
        /// these checks run.
        /// </summary>
        void Start()
        {
            if(DetailImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DetailImage");
            }

            if(Headine == null)
            {
                throw new MissingFieldException("VideoContentPreview", "Headine");
            }

            if(Description == null)
            {
                throw new MissingFieldException("VideoContentPreview", "Description");
            }

            if(RatingNumber == null)
            {
                throw new MissingFieldException("VideoContentPreview", "RatingNumber");
            }

            if(BuyButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "BuyButton");
            }

            if(BuyButtonText == null)
            {
                throw new MissingFieldException("VideoContentPreview", "BuyButtonText");
            }

            if(StarRating.Length == 0)
            {
                throw new MissingFieldException("VideoContentPreview", "StarRating");
            }

            if(RatingStarEmpty == null)
            {
                throw new MissingFieldException("VideoContentPreview", "RatingStarEmpty");
            }

            if(RatingStarFull == null)
            {
                throw new MissingFieldException("VideoContentPreview", "RatingStarFull");
            }

            if(PlayButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "PlayButton");
            }

            if(PlayTrailerButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "PlayTrailerButton");
            }

            if(ReplayButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "ReplayButton");
            }

            if(DownloadButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DownloadButton");
            }

            if(AcceptButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AcceptButton");
            }

            if(CancelButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "CancelButton");
            }

            if(DeleteButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DeleteButton");
            }

            if(PlayButtonImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "PlayButtonImage");
            }

            if(PlayTrailerButtonImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "PlayTrailerButtonImage");
            }

            if(DownloadButtonImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DownloadButtonImage");
            }

            if(DownloadButtonSizeText == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DownloadButtonSizeText");
            }

            if(PlayTrailerButtonText == null)
            {
                throw new MissingFieldException("VideoContentPreview", "PlayTrailerButtonText");
            }

            if(AcceptButtonImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AcceptButtonImage");
            }

            if(CancelButtonImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "CancelButtonImage");
            }

            if(DeleteButtonImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DeleteButtonImage");
            }

            if(ShareButtonImage == null)
            {
                throw new MissingFieldException("VideoContentPreview", "ShareButtonImage");
            }

            if(DefaultLayout == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DefaultLayout");
            }

            if(DownloadLayout == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DownloadLayout");
            }

            if(WifiLayout == null)
            {
                throw new MissingFieldException("VideoContentPreview", "WifiLayout");
            }

            if(CardboardLayout == null)
            {
                throw new MissingFieldException("VideoContentPreview", "CardboardLayout");
            }

            if(BufferingLayout == null)
            {
                throw new MissingFieldException("VideoContentPreview", "BufferingLayout");
            }

            if(WarningLayout == null)
            {
                throw new MissingFieldException("VideoContentPreview", "WarningLayout");
            }

            if(AfterVideoLayout == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoLayout");
            }

            if(DownloadHeadline == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DownloadHeadline");
            }

            if(DownloadDescription == null)
            {
                throw new MissingFieldException("VideoContentPreview", "DownloadDescription");
            }

            if(CardboardHeadline == null)
            {
                throw new MissingFieldException("VideoContentPreview", "CardboardHeadline");
            }

            if(CardboardDescription == null)
            {
                throw new MissingFieldException("VideoContentPreview", "CardboardDescription");
            }

            if(BufferingHeadline == null)
            {
                throw new MissingFieldException("VideoContentPreview", "BufferingHeadline");
            }

            if(BufferingDescription == null)
            {
                throw new MissingFieldException("VideoContentPreview", "BufferingDescription");
            }

            if(WifiHeadline == null)
            {
                throw new MissingFieldException("VideoContentPreview", "WifiHeadline");
            }

            if(WifiDescription == null)
            {
                throw new MissingFieldException("VideoContentPreview", "WifiDescription");
            }

            if(WarningHeadline == null)
            {
                throw new MissingFieldException("VideoContentPreview", "WarningHeadline");
            }

            if(WarningDescription == null)
            {
                throw new MissingFieldException("VideoContentPreview", "WarningDescription");
            }

            if(AfterVideoHeadlineText == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoHeadlineText");
            }

            if(AfterVideoDescriptionText == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoDescriptionText");
            }

            if(AfterVideoRatingStarEmpty == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoRatingStarEmpty");
            }

            if(AfterVideoRatingStarFull == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoRatingStarFull");
            }

            if(AfterVideoStarRating.Length == 0)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoStarRating");
            }

            if(AfterVideoCancelButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoCancelButton");
            }

            if(AfterVideoCancelButtonText == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoCancelButtonText");
            }

            if(AfterVideoSendButton == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoSendButton");
            }

            if(AfterVideoSendButtonText == null)
            {
                throw new MissingFieldException("VideoContentPreview", "AfterVideoSendButtonText");
            }

            // May be null; OnShareButtonClicked throws MissingComponentException in that case.
            shareComponent = GetComponent<ShareFunction>();

            SetStaticContent();
        }

        /// <summary>
        /// Each handler is removed before it is added, so enabling the object several times never
        /// leaves the same handler subscribed twice.
        /// </summary>
        void OnEnable()
        {
            DownloadTools.Instance.VideoDeleted -= OnVideoDeleted;
            DownloadTools.Instance.VideoDeleted += OnVideoDeleted;

            DownloadTools.Instance.VideoDownloadFinished -= OnVideoDownloadFinished;
            DownloadTools.Instance.VideoDownloadFinished += OnVideoDownloadFinished;

            DownloadTools.Instance.VideoDownloadAborted -= OnVideoDownloadAborted;
            DownloadTools.Instance.VideoDownloadAborted += OnVideoDownloadAborted;

            DownloadTools.Instance.VideoDownloadProgress -= OnVideoDownloadProgressUpdated;
            DownloadTools.Instance.VideoDownloadProgress += OnVideoDownloadProgressUpdated;

            // EvtelioGame.Instance is tested through Unity's object truth check, so the purchase
            // handler is skipped when that instance is missing or destroyed.
            if (EvtelioGame.Instance)
            {
                EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted -= Purchaser_OnProductPurchaseCompleted;
                EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted += Purchaser_OnProductPurchaseCompleted;
            }

        }

        /// <summary>
        /// Mirrors OnEnable, so a disabled screen no longer reacts to download or purchase events.
        /// </summary>
        void OnDisable()
        {
            DownloadTools.Instance.VideoDeleted -= OnVideoDeleted;

            DownloadTools.Instance.VideoDownloadFinished -= OnVideoDownloadFinished;

            DownloadTools.Instance.VideoDownloadAborted -= OnVideoDownloadAborted;

            DownloadTools.Instance.VideoDownloadProgress -= OnVideoDownloadProgressUpdated;

            if (EvtelioGame.Instance)
            {
                EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted -= Purchaser_OnProductPurchaseCompleted;
            }

        }

        /// <summary>
        /// Sets the texts that don't depend on the product; WarningDescription is left out because
        /// OnViewStateChanged chooses it each time, and the Cardboard description is cleared.
        /// </summary>
        protected void SetStaticContent()
        {
            CardboardHeadline.text = LocalizationSupport.GetString("enalbeCardboardMode");
            CardboardDescription.text = string.Empty;

            WifiHeadline.text = LocalizationSupport.GetString("wifiStateHead");
            WifiDescription.text = LocalizationSupport.GetString("wifiStateDesc");

            AfterVideoHeadlineText.text = LocalizationSupport.GetString("videoRatingHead");
            AfterVideoDescriptionText.text = LocalizationSupport.GetString("videoRatingDesc");
            AfterVideoSendButtonText.text = LocalizationSupport.GetString("videoRatingSend_Btn");
            AfterVideoCancelButtonText.text = LocalizationSupport.GetString("videoRatingCancel_Btn");

            WarningHeadline.text = LocalizationSupport.GetString("warningHead");

            PlayTrailerButtonText.text = LocalizationSupport.GetString("trailerHead");
        }

        /// <summary>
        /// Recomputes every cached flag from the current ProductVO and fills the text, image and
        /// rating widgets; it does nothing when no product is set. It doesn't change State, so the
        /// buttons keep their last layout until State is assigned again.
        /// </summary>
        protected override void OnDataChanged()
        {
            ProductVO product = TryGetDataAs<ProductVO>();

            if (product == null)
            {
                return;
            }

            RemoteLog.Log("VideoDetail", "Data updated of product " + product.Id);

            // The image arrives in a callback, so the sprite may change after this method has
            // returned.
            ImageLoader.GetImage(product.Images.Selection, imageResult => {
                DetailImage.sprite = imageResult.AsSprite();
            });

            Headine.text = product.Title;

            DownloadHeadline.text = product.Title;

            BufferingHeadline.text = product.Title;

            Description.text = product.Description;

            // If the localized pattern can't be formatted with the size, the catch falls back to
            // the bare size followed by " MB".
            try
            {
                DownloadButtonSizeText.text = String.Format( LocalizationSupport.GetString("videoSizeHead"), product.Videos.DownloadHigh.Size);
            }
            catch
            {
                DownloadButtonSizeText.text = product.Videos.DownloadHigh.Size + " MB";
            }
            

            // Both calls dereference product.Rating, so a product shown here must carry a
            // RatingVO.
            ApplyRating(product.Rating);

            ApplyOwnRating(product.Rating);

            // A product without StoreBundleIDs is treated as owned in the else branch below, which
            // routes it to the play layout.
            isPurchaseableProduct = (product.StoreBundleIDs != null);

            if (isPurchaseableProduct)
            {
                string storeBundleId = DataVOUtils.GetStoreIdentifierFromProduct(product);

                // Both conditions are needed: the purchaser must be initialized before its
                // ProductList is searched, and the key must exist for the indexer used below.
                isProductAvaiableInStore = EvtelioGame.Instance.Purchaser.IsInitialized() &&
                                           EvtelioGame.Instance.Purchaser.ProductList.ContainsKey(storeBundleId);

                // Ownership comes from either a store receipt or a matching entry in the bonus
                // list; a missing or unknown store id counts as not owned.
                if (!string.IsNullOrEmpty(storeBundleId) && isProductAvaiableInStore)
                {
                    //Check if product is contained in user receipts or in the bonus product list
                    isPurchased =  EvtelioGame.Instance.Purchaser.ProductList[storeBundleId].HasReceipt || EvtelioGame.Instance.Purchaser.BonusProductList.Any(x => x.StoreBundleId == storeBundleId);
                }
                else
                {
                    isPurchased = false;
                }

                RemoteLog.Log("Information", "Product " + storeBundleId + " is purchaseable and " + (isPurchased ? "owned by user" : "not owned and free to buy."));
            }
            else
            {
                // Reached for products without StoreBundleIDs, which are marked as purchased.
                RemoteLog.Log("Information", "Product already owned by user!");

                isPurchased = true;
            }

            // Hidden both for free products and for products already owned.
            BuyButton.gameObject.SetActive(isPurchaseableProduct && !isPurchased);

            // Cached here and afterwards changed only by the download events; it is not queried
            // again when the layout changes.
            hasDownloadedVideo = DownloadTools.Instance.IsDownloaded(product);
        }

        /// <summary>
        /// Activates exactly one layout panel by comparing each against the target, stops the
        /// previous status-text coroutine, then sets the shared buttons for the new state. It
        /// returns before touching anything when no product is set, so the previous layout stays
        /// visible.
        /// </summary>
        private void OnViewStateChanged(ViewState to)
        {
            ProductVO product = TryGetDataAs<ProductVO>();

            if(product == null)
            {
                return;
            }

            DefaultLayout.SetActive(to == ViewState.Default);

            BufferingLayout.SetActive(to == ViewState.Buffering);

            WifiLayout.SetActive(to == ViewState.Wifi);

            DownloadLayout.SetActive(to == ViewState.Downloading);

            CardboardLayout.SetActive(to == ViewState.Cardboard);

            WarningLayout.SetActive(to == ViewState.Warning);

            AfterVideoLayout.SetActive(to == ViewState.AfterVideo);

            RemoteLog.Log("VideoDetail", "view changed to " + Enum.GetName(typeof(ViewState), to));

            // Reset last coroutine for text cycle
            if (textCoroutine != null)
            {
                StopCoroutine(textCoroutine);
                textCoroutine = null;
            }

            // Each case sets the visibility of every shared button it relies on, because the
            // panels share them and the previous state's settings would otherwise remain.
            switch (to)
            {
                case ViewState.Default:

                    // Unowned store product: only the trailer and Buy buttons are usable; Download
                    // is shown but not interactable.
                    if (isPurchaseableProduct && !isPurchased)
                    {
                        PlayButton.gameObject.SetActive(false);
                        PlayButton.interactable = false;

                        PlayTrailerButton.gameObject.SetActive(true);
                        PlayTrailerButton.interactable = true;

                        DownloadButton.gameObject.SetActive(true);
                        DownloadButton.interactable = false;

                        DeleteButton.gameObject.SetActive(false);

                        ReplayButton.gameObject.SetActive(false);

                        ShareButton.gameObject.SetActive(false);

                        BuyButton.gameObject.SetActive(isPurchaseableProduct && !isPurchased);

                        // The price comes from the purchaser's product entry; when the store
                        // lookup failed, the button gets an error label and is disabled.
                        string storeBundleId = DataVOUtils.GetStoreIdentifierFromProduct(product);

                        if (!string.IsNullOrEmpty(storeBundleId) && isProductAvaiableInStore)
                        {
                            EvtelioProduct evtelioProduct = EvtelioGame.Instance.Purchaser.ProductList[storeBundleId];

                            BuyButtonText.text = String.Format(LocalizationSupport.GetString("videoBuy_Btn"),
                                                               evtelioProduct.FormattedPrice);

                            // In persistent cardboard mode, an extra localized line is appended
                            // under the price.
                            if (VideoSetup.Instance.PersistentCardboardMode)
                            {
                                BuyButtonText.text += "\n" + LocalizationSupport.GetString("buy2dExtension");
                            }

                            BuyButton.interactable = true;
                        }
                        else
                        {
                            BuyButtonText.text = LocalizationSupport.GetString("videoBuyError_Btn");

                            BuyButton.interactable = false;
                        }
                    }
                    else
                    {
                        // Owned or free product. After a full viewing the Replay layout is shown;
                        // otherwise Play is shown, plus Download or Delete depending on
                        // hasDownloadedVideo.
                        if (hasAlreadyPlayedVideo)
                        {
                            PlayButton.gameObject.SetActive(false);
                            PlayButton.interactable = false;

                            PlayTrailerButton.gameObject.SetActive(false);
                            PlayTrailerButton.interactable = false;

                            DeleteButton.gameObject.SetActive(false);

                            DownloadButton.gameObject.SetActive(false);
                            DownloadButton.interactable = false;

                            ReplayButton.gameObject.SetActive(true);

                            // Share is hidden on the two headset types named here and shown on
                            // every other device type.
                            ShareButton.gameObject.SetActive(lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.OculusDevice && lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.Daydream);
                        }
                        else
                        {
                            PlayButton.gameObject.SetActive(true);
                            PlayButton.interactable = true;

                            PlayTrailerButton.gameObject.SetActive(false);
                            PlayTrailerButton.interactable = false;

                            DeleteButton.gameObject.SetActive(hasDownloadedVideo);

                            DownloadButton.gameObject.SetActive(!hasDownloadedVideo);
                            // Download is made interactable even while hidden, because
                            // OnVideoDeleted can show it later without going through this method.
                            DownloadButton.interactable = true;

                            ReplayButton.gameObject.SetActive(false);

                            ShareButton.gameObject.SetActive(false);
                        }
                    }

                    AcceptButton.gameObject.SetActive(false);

                    CancelButton.gameObject.SetActive(false);

                    break;

                // Both questions use the Accept and Cancel pair; OnAcceptButtonClicked and
                // OnCancelButtonClicked read State to decide what each answer means.
                case ViewState.Wifi:
                case ViewState.Cardboard:

                    PlayButton.gameObject.SetActive(false);

                    PlayTrailerButton.gameObject.SetActive(false);

                    DeleteButton.gameObject.SetActive(false);

                    DownloadButton.gameObject.SetActive(false);

                    AcceptButton.gameObject.SetActive(true);

                    CancelButton.gameObject.SetActive(true);

                    ShareButton.gameObject.SetActive(false);

                    ReplayButton.gameObject.SetActive(false);

                    break;

                // Cancel stays visible as the way to abort the download, while CycleText fills
                // DownloadDescription with rotating localized lines.
                case ViewState.Downloading:

                    PlayButton.gameObject.SetActive(false);

                    PlayTrailerButton.gameObject.SetActive(false);

                    DeleteButton.gameObject.SetActive(false);

                    DownloadButton.gameObject.SetActive(false);

                    AcceptButton.gameObject.SetActive(false);

                    CancelButton.gameObject.SetActive(true);

                    ShareButton.gameObject.SetActive(false);

                    ReplayButton.gameObject.SetActive(false);

                    textCoroutine = StartCoroutine(CycleText("videoDownloadDesc", DownloadDescription));

                    break;

                // No button is usable while buffering; the panel only shows rotating stream texts.
                case ViewState.Buffering:

                    PlayButton.gameObject.SetActive(false);

                    PlayTrailerButton.gameObject.SetActive(false);

                    DeleteButton.gameObject.SetActive(false);

                    DownloadButton.gameObject.SetActive(false);

                    AcceptButton.gameObject.SetActive(false);

                    CancelButton.gameObject.SetActive(false);

                    ShareButton.gameObject.SetActive(false);

                    ReplayButton.gameObject.SetActive(false);

                    textCoroutine = StartCoroutine(CycleText("videoStreamDesc", BufferingDescription));

                    break;

                // Share and Replay stay reachable while rating; the stars are reset to the saved
                // own rating, and Send starts disabled until a different star count is chosen.
                case ViewState.AfterVideo:

                    PlayButton.gameObject.SetActive(false);

                    PlayTrailerButton.gameObject.SetActive(false);

                    DeleteButton.gameObject.SetActive(false);

                    DownloadButton.gameObject.SetActive(false);

                    AcceptButton.gameObject.SetActive(false);

                    CancelButton.gameObject.SetActive(false);

                    ShareButton.gameObject.SetActive(lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.OculusDevice && lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.Daydream);

                    ReplayButton.gameObject.SetActive(true);

                    ApplyOwnRating(product.Rating);

                    AfterVideoCancelButton.interactable = true;

                    AfterVideoSendButton.interactable = false;

                    break;

                // Accept is the only answer and leads back to Default; the description depends on
                // whether VideoSetup is in download mode or stream mode.
                case ViewState.Warning:

                    PlayButton.gameObject.SetActive(false);

                    PlayTrailerButton.gameObject.SetActive(false);

                    DeleteButton.gameObject.SetActive(false);

                    DownloadButton.gameObject.SetActive(false);

                    AcceptButton.gameObject.SetActive(true);

                    CancelButton.gameObject.SetActive(false);

                    ShareButton.gameObject.SetActive(false);

                    ReplayButton.gameObject.SetActive(false);


                    WarningDescription.text = VideoSetup.Instance.GetIsDownload() ? LocalizationSupport.GetString("warningDownloadDesc") : LocalizationSupport.GetString("warningStreamDesc");

                    break;

                default:
                    // Reached for None or for any value outside the enum.
                    throw new IndexOutOfRangeException(to.ToString() + " is unknown type!");
            }
        }

        /// <summary>
        /// Re-enables Cancel, Delete and Download half a second later; callers disable one of them
        /// first, so a second tap can't repeat the request right away.
        /// </summary>
        public IEnumerator ReactivateDeleteDownloadCancelButton()
        {
            yield return new WaitForSeconds(0.5f);

            CancelButton.interactable   = true;

            DeleteButton.interactable   = true;

            DownloadButton.interactable = true;
        }

        /// <summary>
        /// Sets the product and resets the played flag before choosing the state, so reopening a
        /// film starts from Play, or from Downloading when DownloadTools is still downloading it.
        /// </summary>
        public void UpdateWithData(ProductVO data)
        {
            Data = data;

            hasAlreadyPlayedVideo = false;

            if(DownloadTools.Instance.IsDownloading(data))
            {
                State = ViewState.Downloading;
            }
            else
            {
                State = ViewState.Default;
            }
        }

        /// <summary>
        /// Any playback error shows the Warning panel; the earlier state is not kept.
        /// </summary>
        public void OnVideoError(object o, VideoErrorEventArgs args)
        {
            State = ViewState.Warning;
        }

        /// <summary>
        /// Chooses the next state before the view switches back. A trailer returns to Default
        /// without marking the film played; a full viewing marks it played, counts as a finished
        /// video unless cancelled early, and opens the rating panel only when a rating exists and
        /// the user's own value is still zero or less.
        /// </summary>
        public void OnVideoEnded(object o, VideoEndedEventArgs args)
        {
            ProductVO productVo = TryGetDataAs<ProductVO>();

            bool watched = args.CancelledByUser == false || args.PlayedDuration > 0.8f;

            if (productVo == null)
            {
                Debug.LogError("ProductData found empty after VideoEnded....");

                State = ViewState.Default;
            }
            else if (VideoSetup.Instance.GetIsTrailer())
            {
                hasAlreadyPlayedVideo = false;

                State = ViewState.Default;
            }
            else
            {
                hasAlreadyPlayedVideo = true;

                if (watched)
                {
                    MenuSwitcher.Instance.AppReview.RiseVideoCounter();
                }

                if(productVo.Rating != null && productVo.Rating.Own <= 0)
                {
                    State = ViewState.AfterVideo;
                }
                else
                {
                    State = ViewState.Default;
                }
            }

            // The callback runs once the menu has switched back; it asks for an app review unless
            // the user cancelled, and a cancelled video still counts when PlayedDuration is above
            // 0.8.
            MenuSwitcher.Instance.SwitchViewBack(() =>
            {
                if (watched)
                {
                    MenuSwitcher.Instance.AppReview.StartAppRating();
                }
            });
            
        }

        /// <summary>
        /// The meaning of Accept depends on State: enable cardboard and play, start a download or
        /// continue to playback after the Wifi question, or dismiss a warning. Other states ignore
        /// it.
        /// </summary>
        public void OnAcceptButtonClicked()
        {
            UiSFX.Instance.Click();

            switch (State)
            {
                case ViewState.Cardboard:

                    VideoSetup.Instance.UseCardboard(true);

                    PlayVideo();

                    break;

                case ViewState.Wifi:

                    if (downloadAfterWifiQuestion)
                    {
                        ProductVO productVo        = TryGetDataAs<ProductVO>();

                        if (productVo != null)
                        {
                            DownloadTools.Instance.StartDownload(productVo);

                            // Progress is drawn once before the state change, so the bar starts at
                            // the current value instead of whatever width it last had.
                            UpdateDownloadProgress();

                            State                  = ViewState.Downloading;

                            // Cancel is made non-interactable after the state change, so the
                            // button enabled by the Downloading case stays disabled until the
                            // coroutine re-enables it.
                            CancelButton.interactable = false;

                            StartCoroutine(ReactivateDeleteDownloadCancelButton());
                        }
                    }
                   
                    else
                    {
                        // After the user accepts mobile data for playback, the cardboard question
                        // is skipped where it doesn't apply and asked otherwise.
                        if (SkipCardboardState())
                        {
                            PlayVideo();
                        }
                        else
                        {
                            State = ViewState.Cardboard;
                        }
                    }

                    break;

                case ViewState.Warning:

                    State = ViewState.Default;

                    break;
            }
        }

        /// <summary>
        /// Cancel on the cardboard question still plays the video, only without cardboard; on Wifi
        /// or Warning it returns to Default; during a download it asks DownloadTools to abort.
        /// </summary>
        public void OnCancelButtonClicked()
        {
            UiSFX.Instance.Click();

            switch (State)
            {
                case ViewState.Cardboard:

                    VideoSetup.Instance.UseCardboard(false);

                    PlayVideo();

                    break;

                case ViewState.Wifi:

                    State = ViewState.Default;

                    break;

                case ViewState.Warning:

                    State = ViewState.Default;

                    break;

                case ViewState.Downloading:

                    ProductVO productVo = TryGetDataAs<ProductVO>();

                    // State stays Downloading here; OnVideoDownloadAborted switches to Default
                    // when DownloadTools reports the abort.
                    DownloadTools.Instance.AbortDownload(productVo);

                    DownloadButton.interactable = false;

                    StartCoroutine(ReactivateDeleteDownloadCancelButton());

                    break;
            }
        }

        /// <summary>
        /// A downloaded copy plays in download mode without any network check. Otherwise the device
        /// must be online, and when it is not on Wi-Fi the user is asked first, with
        /// downloadAfterWifiQuestion cleared so Accept goes to playback.
        /// </summary>
        public void OnPlayButtonClicked()
        {
            UiSFX.Instance.Click();

            ProductVO productData = TryGetDataAs<ProductVO>();

            if (DownloadTools.Instance.IsDownloaded(productData))
            {
                VideoSetup.Instance.DoDownload(true);

                if (SkipCardboardState())
                {
                    PlayVideo();
                }
                else
                {
                    State = ViewState.Cardboard;
                }
            }
            else
            {
                if (NetworkHelper.IsOffline())
                {
                    MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("wifiStateHead"),
                                                            LocalizationSupport.GetString("internetStateDesc"),
                                                            () => { }, PopupDialog.BackgroundImgType.Transparent);
                    return;
                }
                // Stream mode is set before the Wi-Fi check, so playback after the Wifi question
                // uses it.
                VideoSetup.Instance.DoStream(true);

                if (NetworkHelper.IsWifiOn())
                {
                    if (SkipCardboardState())
                    {
                        PlayVideo();
                    }
                    else
                    {
                        State = ViewState.Cardboard;
                    }
                }
                else
                {
                    downloadAfterWifiQuestion = false;
                    State = ViewState.Wifi;
                }
            }
        }

        /// <summary>
        /// Plays the trailer only for unowned store products, with the same offline and Wi-Fi
        /// checks as streaming; in any other case it only logs.
        /// </summary>
        public void OnPlayTrailerButtonClicked()
        {
            UiSFX.Instance.Click();

            if (NetworkHelper.IsOffline())
            {
                MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("wifiStateHead"),
                                                        LocalizationSupport.GetString("internetStateDesc"),
                                                        () => { }, PopupDialog.BackgroundImgType.Transparent);
                return;
            }

            if (isPurchaseableProduct && !isPurchased)
            {
                VideoSetup.Instance.DoTrailer(true);

                if (NetworkHelper.IsWifiOn())
                {
                    if (SkipCardboardState())
                    {
                        PlayVideo();
                    }
                    else
                    {
                        State = ViewState.Cardboard;
                    }
                }
                else
                {
                    downloadAfterWifiQuestion = false;

                    State = ViewState.Wifi;
                }
            }
            else
            {
                RemoteLog.Log("Debug", "Hoppla. The trailer button has been pressed while isPurchaseable="+isPurchaseableProduct + " and isPurchased="+isPurchased );
            }
        }

        /// <summary>
        /// Being offline blocks replay only when VideoSetup isn't in download mode, so a local file
        /// replays without a network; the mode is whatever the last playback set.
        /// </summary>
        public void OnReplayButtonClicked()
        {
            UiSFX.Instance.Click();

            if (NetworkHelper.IsOffline() && VideoSetup.Instance.GetIsDownload() == false)
            {
                MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("wifiStateHead"),
                                                        LocalizationSupport.GetString("internetStateDesc"),
                                                        () => { }, PopupDialog.BackgroundImgType.Transparent);
                return;
            }

            if(SkipCardboardState())
            {
                PlayVideo();
            }
            else
            {
                State = ViewState.Cardboard;
            }
        }

        /// <summary>
        /// Shares the app link through the ShareFunction found in Start.
        /// </summary>
        public void OnShareButtonClicked()
        {
            UiSFX.Instance.Click();

            if(shareComponent != null)
            {
                shareComponent.ShareAppLink();
            }
            else
            {
                throw new MissingComponentException("ShareFunction component not found");
            }
        }

        /// <summary>
        /// Starts the download at once on Wi-Fi; otherwise it asks the Wifi question with
        /// downloadAfterWifiQuestion set, and Accept then runs the same download sequence. Throws
        /// when no product is set.
        /// </summary>
        public void OnDownloadButtonClicked()
        {
            UiSFX.Instance.Click();

            ProductVO productVo = TryGetDataAs<ProductVO>();

            if (productVo != null)
            {
                if (NetworkHelper.IsWifiOn())
                {
                    DownloadTools.Instance.StartDownload(productVo);

                    UpdateDownloadProgress();

                    State = ViewState.Downloading;

                    CancelButton.interactable = false;

                    StartCoroutine(ReactivateDeleteDownloadCancelButton());
                }
                else
                {
                    downloadAfterWifiQuestion = true;

                    State = ViewState.Wifi;
                }
            }
            else
            {
                throw new NullReferenceException("Cannot download video. Video product found empty");
            }
        }

        /// <summary>
        /// Asks DownloadTools to delete the file; the swap from Delete to Download happens in
        /// OnVideoDeleted when the event arrives.
        /// </summary>
        public void OnDeleteButtonClicked()
        {
            UiSFX.Instance.Click();

            ProductVO productData = TryGetDataAs<ProductVO>();

            if (productData != null)
            {
                DownloadTools.Instance.DeleteVideo(productData);

                DownloadButton.interactable = false;

                StartCoroutine(ReactivateDeleteDownloadCancelButton());
            }
            else
            {
                throw new NullReferenceException("Cannot delete video. Video product found empty");
            }
        }

        /// <summary>
        /// index is the number of stars to fill, from 0 to the array length, and Send is enabled
        /// only when it differs from the saved rating. Example with five stars: a saved Own of 0.8
        /// gives ceil(4.0) = 4, so choosing 4 leaves Send disabled and choosing 5 enables it.
        /// </summary>
        public void OnAfterVideoStarRatingButtonClicked(int index)
        {
            UiSFX.Instance.Click();

            ProductVO productVo = TryGetDataAs<ProductVO>();

            if (productVo != null)
            {
                UpdateAfterVideoRating(index);

                // Uses the same ceil conversion as ApplyOwnRating, so both sides of the comparison
                // count stars the same way.
                int currentProductRating = productVo.Rating != null ? Mathf.CeilToInt(productVo.Rating.Own * AfterVideoStarRating.Length) : 0;

                bool newValueDifferentFromCurrent = (currentProductRating != index);

                AfterVideoCancelButton.interactable = true;

                AfterVideoSendButton.interactable = newValueDifferentFromCurrent;
            }
            else
            {
                throw new NullReferenceException("Cannot download video. Video product found empty");
            }
        }

        /// <summary>
        /// Leaves without sending; the stars keep the chosen values until the next AfterVideo state
        /// resets them from the saved rating.
        /// </summary>
        public void OnAfterVideoAbortClicked()
        {
            UiSFX.Instance.Click();

            State = ViewState.Default;
        }

        /// <summary>
        /// Turns the full-star count into a fraction, stores it through VideoSetup and posts it to
        /// the server, then returns to Default.
        /// </summary>
        public void OnAfterVideoSendRatingClicked()
        {
            UiSFX.Instance.Click();

            ProductVO productVo = TryGetDataAs<ProductVO>();

            if (productVo != null)
            {
                // The star sprites are the only record of the choice, so the count is read back
                // from them; for example, four full stars out of five give 0.8 below.
                int ownValue = AfterVideoStarRating.Count(x => x.sprite == AfterVideoRatingStarFull);

                RatingVO updatedRating = VideoSetup.Instance.UpdateVideoRatingsOwnValue(productVo.Id, (float)ownValue / AfterVideoStarRating.Length);

                // When VideoSetup returns an updated RatingVO, it replaces the product's rating
                // and refreshes the average stars; the server value then comes from it, and
                // otherwise from the raw fraction.
                if (updatedRating != null)
                {
                    productVo.Rating = updatedRating;

                    ApplyRating(updatedRating);
                }

                //Send server request
                RatingPostRequest request = new RatingPostRequest(global::Services.Requests.TargetEnvironment.Production)
                {
                    UserId = EvtelioGame.Instance.UniqueUserDiviceId,
                    VideoId = productVo.Id,
                    Value = updatedRating != null ? updatedRating.Own : (float)ownValue / AfterVideoStarRating.Length
                };

                // The request is started without waiting for a reply, and the view switches to
                // Default at once.
                EvtelioGame.Instance.ServiceProxy.Client.StartRequest(request);

                State = ViewState.Default;
            }
            else
            {
                throw new NullReferenceException("Cannot delete video. Video product found empty");
            }
        }

        /// <summary>
        /// In persistent cardboard mode no purchase starts; a cardboard dialog is shown instead,
        /// and any result returns to Default.
        /// </summary>
        public void OnBuyButtonClicked()
        {
            UiSFX.Instance.Click();

            if (VideoSetup.Instance.PersistentCardboardMode)
            {
                UiSFX.Instance.Click();

                MenuSwitcher.Instance.ShowCardboardDialog((result) => { State = ViewState.Default; });
            }
            else
            {
                ProductVO productVo = TryGetDataAs<ProductVO>();

                if (productVo != null)
                {
                    string storeBundleId = DataVOUtils.GetStoreIdentifierFromProduct(productVo);

                    // Repeats the store checks from OnDataChanged against the purchaser's current
                    // state before buying.
                    if (!string.IsNullOrEmpty(storeBundleId) && EvtelioGame.Instance.Purchaser.IsInitialized() && EvtelioGame.Instance.Purchaser.ProductList.ContainsKey(storeBundleId))
                    {
                        EvtelioGame.Instance.Purchaser.BuyProductById(storeBundleId);

                        // Stays disabled until Purchaser_OnProductPurchaseCompleted re-enables it.
                        BuyButton.interactable = false;
                    }
                    else
                    {
                        string errorDescription;

                        // Falls back to the plain error text if the localized pattern can't take
                        // the code.
                        try
                        {
                            errorDescription = String.Format(LocalizationSupport.GetString("genericPurchaseErrorWithCodeDesc"), 9001);
                        }
                        catch
                        {
                            errorDescription = LocalizationSupport.GetString("genericPurchaseErrorDesc");
                        }

                        MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("genericPurchaseErrorHead"),
                                                                errorDescription,
                                                                () => { }, PopupDialog.BackgroundImgType.Transparent);
                    }
                }
                else
                {
                    MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("genericPurchaseErrorHead"),
                                                            LocalizationSupport.GetString("genericPurchaseErrorDesc"),
                                                            () => { }, PopupDialog.BackgroundImgType.Transparent);
                }
            }
        }

        /// <summary>
        /// Shared last step of every playback path; the state becomes Buffering after Play is
        /// called.
        /// </summary>
        private void PlayVideo()
        {
            // Check for Gearvr usage
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.OculusDevice)
            {
                // Only one headset type, checked here, gets this call before Play.
                VideoSetup.Instance.CurrentMediaPlayer.fakeFirstFrame();
            }

            VideoSetup.Instance.Play();

            State = ViewState.Buffering;
        }

        /// <summary>
        /// Moves the bar's right edge to match download progress, but only when the shown product
        /// is the one VideoSetup holds as CurrentProduct; in any other case it logs an error and
        /// leaves the bar unchanged.
        /// </summary>
        private void UpdateDownloadProgress()
        {
            ProductVO productVO = TryGetDataAs<ProductVO>();

            if (productVO != null && VideoSetup.Instance.CurrentProduct.Id == productVO.Id)
            {
                bool hasDownload = DownloadTools.Instance.HasDownload(productVO);

                // offsetMax is a Vector2 that converts to and from Vector3, so y is kept and z is
                // dropped when it is assigned back.
                Vector3 anchor = ProgressBarGameObject.offsetMax;

                if (hasDownload)
                {
                    float progress = DownloadTools.Instance.GetProgressOfVideo(productVO);

                    // only update x-axis, aka the width aka the length of the progress bar
                    anchor.x = progressToCoordinate(progress);
                } else {
                    // bar nearly empty
                    anchor.x = 20f;
                }

                ProgressBarGameObject.offsetMax = anchor;
            }
            else
            {
                Debug.LogError("Download progress of null reference video found");
            }
        }

        /// <summary>
        /// Maps a percentage from 0 to 100 onto 20 to 311; Mathf.Lerp clamps, so 50 gives 165.5 and
        /// anything above 100 stays at 311.
        /// </summary>
        float progressToCoordinate(float progress)
        {
            return Mathf.Lerp(20.0f, 311.0f, progress / 100.0f);
        }

        /// <summary>
        /// Fills the average stars and shows the rating count; rating must not be null.
        /// </summary>
        private void ApplyRating(RatingVO rating)
        {
            float numOfStars = 0;

            // Averages at or below 0.00001 stay at zero stars; any larger value rounds up, so even
            // a tiny average shows one star.
            if (rating.Average > 0.00001f)
            {
                numOfStars = Mathf.CeilToInt(rating.Average * StarRating.Length);
            }

            for (int i = 0; i < StarRating.Length; i++)
            {
                Image currentImage = StarRating[i];

                currentImage.sprite = i < numOfStars ? RatingStarFull : RatingStarEmpty;
            }

            RatingNumber.text = rating.Count.ToString();
        }

        /// <summary>
        /// Converts the saved own rating, a value in 0..1, into a star count for the rating panel.
        /// Example with five stars: 0.7 gives ceil(3.5) = 4; a value above 1 would exceed the array
        /// length and make UpdateAfterVideoRating throw.
        /// </summary>
        private void ApplyOwnRating(RatingVO rating)
        {
            int numOfStars = 0;

            if (rating.Own > 0.00001f)
            {
                numOfStars = Mathf.CeilToInt(rating.Own * AfterVideoStarRating.Length);
            }

            UpdateAfterVideoRating(numOfStars);
        }

        /// <summary>
        /// Fills the first newValue stars and empties the rest; 0 clears all of them, the array
        /// length fills all of them, and any value outside that range throws.
        /// </summary>
        private void UpdateAfterVideoRating(int newValue)
        {
            if(newValue < 0 || newValue > AfterVideoStarRating.Length)
            {
                throw new ArgumentOutOfRangeException("newValue", newValue, "Rating index not available");
            }

            for (int i = 0; i < AfterVideoStarRating.Length; i++)
            {
                Image currentImage = AfterVideoStarRating[i];

                currentImage.sprite = i < newValue ? AfterVideoRatingStarFull : AfterVideoRatingStarEmpty;
            }
        }

        /// <summary>
        /// Returning true means playback starts directly, without the cardboard question.
        /// </summary>
        private bool SkipCardboardState()
        {
            //1. Is the user is using a device with no gyroscope sensor, then skip the cardboard mode.
            bool hasNoGyroScopeSensor = !SystemInfo.supportsGyroscope && !Debug.isDebugBuild;
            
            //2. User has enabled this setting to always skip cardboard mode 
            bool hasEnabledPersistentCardboardMode = VideoSetup.Instance.PersistentCardboardMode;

            // A debug build treats a device without a gyroscope as having one, so such a build
            // still gets the cardboard question unless another condition applies.
            return lanroLia_CameraManager.Instance.IsVR() || hasNoGyroScopeSensor || hasEnabledPersistentCardboardMode || EvtelioGame.Instance.IsTablet;
        }

        /// <summary>
        /// Reacts only to the shown product, and swaps the buttons only while Delete is visible,
        /// which is the unplayed Default layout with a downloaded file.
        /// </summary>
        private void OnVideoDeleted(ProductVO productVo)
        {
            ProductVO productData = TryGetDataAs<ProductVO>();

            if(productData != null && productVo.Id == productData.Id)
            {
                hasDownloadedVideo = false;

                if(DeleteButton.gameObject.activeSelf)
                {
                    DeleteButton.gameObject.SetActive(false);

                    DownloadButton.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Aborts are acted on only in the Downloading state, so an abort event that arrives in
        /// another state changes nothing.
        /// </summary>
        private void OnVideoDownloadAborted(ProductVO productVo)
        {
            ProductVO productData = TryGetDataAs<ProductVO>();

            if(productData != null && productVo.Id == productData.Id)
            {
                switch(State)
                {
                    case ViewState.Downloading:

                        hasDownloadedVideo = false;

                        State = ViewState.Default;

                        break;
                }
            }
        }

        /// <summary>
        /// Progress events for other products are ignored; the progress argument is unused because
        /// UpdateDownloadProgress reads the value from DownloadTools itself.
        /// </summary>
        private void OnVideoDownloadProgressUpdated(ProductVO productVo, float progress)
        {
            ProductVO productData = TryGetDataAs<ProductVO>();

            if (productData != null && productVo.Id == productData.Id)
            {
                UpdateDownloadProgress();
            }
        }

        /// <summary>
        /// Only successful downloads of the shown product count; the flag is set in any state, but
        /// the view switches to Default only when it is in Downloading.
        /// </summary>
        private void OnVideoDownloadFinished(ProductVO productVo, bool succeeded)
        {
            ProductVO productData = TryGetDataAs<ProductVO>();

            if (succeeded && productData != null && productVo.Id == productData.Id)
            {
                hasDownloadedVideo = true;

                switch (State)
                {
                    case ViewState.Downloading:

                        State = ViewState.Default;

                        break;
                }
            }
        }

        /// <summary>
        /// Re-enables Buy on every completion event. On success it swaps the buttons directly,
        /// without reassigning State, and marks the product purchased, so the next Default layout
        /// shows Play; on failure it only records whether the user cancelled.
        /// </summary>
        private void Purchaser_OnProductPurchaseCompleted(object sender, PurchaseCompletedEventArgs e)
        {
            BuyButton.interactable = true;

            ProductVO productVo = TryGetDataAs<ProductVO>();

            if (e.Succeeded)
            {
                UiSFX.Instance.BuyPling();

                // productVo is dereferenced here, so a product must be set when a purchase
                // completes.
                Evtelio.Services.GoogleAnalytics.Event.BuyVideoSucceeded(Enum.GetName(typeof(Evtelio.Purchase.Store), VoucherSetup.getOsStore()), "Id: " + productVo.Id);

                BuyButton.gameObject.SetActive(false);

                PlayButton.gameObject.SetActive(true);

                PlayButton.interactable = true;

                PlayTrailerButton.gameObject.SetActive(false);

                PlayTrailerButton.interactable = false;

                DownloadButton.gameObject.SetActive(true);

                DownloadButton.interactable = true;

                isPurchased = true;

                RemoteLog.Log("Information", "Purchasing of item " + e.Product.Name + " succeeded");
            }
            else
            {
                // Reason is nullable; a missing reason is logged as a plain failure.
                if (e.Reason != null && e.Reason.Value == PurchaseFailureReason.UserCancelled)
                {
                    Evtelio.Services.GoogleAnalytics.Event.BuyVideoCanceled(Enum.GetName(typeof(Evtelio.Purchase.Store), VoucherSetup.getOsStore()), "Id: " + productVo.Id, (int) e.Reason.Value);

                    RemoteLog.Log("Information", "Cancelled by user");
                }
                else
                {
                    RemoteLog.Log("Information", "Purchasing of item failed");
                }

            }
        }

        // status text cycle coroutine
        IEnumerator CycleText(string languageKeyPrefix, Text text)
        {
            // Random.Range with integer arguments excludes the upper bound, so the key suffix is 1
            // to 8.
            text.text = LocalizationSupport.GetString(languageKeyPrefix + UnityEngine.Random.Range(1, 9));
            yield return new WaitForSeconds(3f);
            // Each run starts its successor after three seconds and stores it in textCoroutine, so
            // stopping that one field ends the chain.
            textCoroutine = StartCoroutine(CycleText(languageKeyPrefix, text));
        }
    }
}
