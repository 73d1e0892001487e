/*
 * Drives a ticket's detail view. OnDataChanged fills the title, description, image, price and
 * voucher count from the ticket data and then sets State, whose setter calls OnViewStateChanged to
 * show one of five sub-layouts with its own set of buttons. Playback moves through states: Play
 * checks the network and asks for mobile-data consent in Wifi, then asks about cardboard mode
 * unless SkipCardboardState says to skip, and PlayVideo enters Buffering; video callbacks return
 * to Default or switch to Warning. Buying calls the shared purchaser and handles its completion
 * event, subscribed only while the component is enabled, by creating a voucher or showing an
 * error.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

using Evtelio;
using Evtelio.Event;
using Evtelio.Purchase;
using Evtelio.Purchase.Event;
using Evtelio.Utils;
using Evtelio.Services.GoogleAnalytics;

using Xoz;


namespace Evtelio.UI
{
  public class TicketContentPreview : BaseViewObject
  {
    #region NestedTypes
    /// <summary>
    /// Each value except None has a layout object that OnViewStateChanged shows alone. None is only
    /// the value before the first ticket arrives; assigning it while a ticket is shown deactivates
    /// every layout and then throws.
    /// </summary>
    public enum ViewState
    {
      Default,
      Wifi,
      Buffering,
      Cardboard,
      Warning,

      None = -1,
    }
    #endregion

    #region SerializedFieldProperties
    #region CommonLayout
    /// <summary>
    /// Start throws MissingFieldException for the first unassigned reference it checks;
    /// TicketButton is the only serialized reference here that it does not check.
    /// </summary>
    [SerializeField]
    private Image DetailImage;

    /// <summary>
    /// Its parent object acts as a badge that is visible only while vouchers for the ticket exist.
    /// Counts above 99 keep the number and add a plus, so 120 shows as 120+.
    /// </summary>
    [SerializeField]
    private Text TicketsCountTxt;
    [SerializeField]
    private Text ExclusiveContextTxt;

    [SerializeField]
    private Button PlayButton;
    [SerializeField]
    private Text PlayTrailerButtonText;
    [SerializeField]
    private Button ReplayButton;
    [SerializeField]
    private Button AcceptButton;
    [SerializeField]
    private Button CancelButton;
    [SerializeField]
    private Button TicketButton;
    #endregion

    #region Sublayoust
    [SerializeField]
    private GameObject DefaultLayout;
    [SerializeField]
    private GameObject WifiLayout;
    [SerializeField]
    private GameObject CardboardLayout;
    [SerializeField]
    private GameObject BufferingLayout;
    [SerializeField]
    private GameObject WarningLayout;

    [SerializeField]
    private Text DefaultHeadine;
    [SerializeField]
    private Text DefaultDescription;

    [SerializeField]
    private Text BuyButtonTxt;
    [SerializeField]
    private Button BuyButton;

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
    #endregion
    #endregion

    #region PrivateWorldProperties
    /// <summary>
    /// Stays None until OnDataChanged first sets Default.
    /// </summary>
    private ViewState state = ViewState.None;

    /// <summary>
    /// Set by VideoEnded and cleared for each new ticket; in the Default state it picks Replay over
    /// Play.
    /// </summary>
    private bool hasAlreadyPlayedVideo;
    /// <summary>
    /// Handle of the running CycleText. CycleText stores each restarted run here, so the
    /// StopCoroutine in OnViewStateChanged reaches the current one.
    /// </summary>
    private Coroutine textCoroutine;
    #endregion

    #region PublicWorldProperties
    public ViewState State {
      get {
        return state;
      }
      // The setter does not compare with the old value, so every assignment, even of the same
      // state, re-runs OnViewStateChanged.
      set {
        state = value;
        OnViewStateChanged(state);
      }
    }
    #endregion

    #region UnityBoilerPlate
    /// <summary>
    /// Stops at the first unassigned reference, before SetStaticContent writes localized text into
    /// them.
    /// </summary>
    void Start() {
      if (DetailImage == null) {
        throw new System.MissingFieldException("TicketContentPreview", "DetailImage");
      }
      if (DefaultHeadine == null) {
        throw new System.MissingFieldException("TicketContentPreview", "Headine");
      }
      if (DefaultDescription == null) {
        throw new System.MissingFieldException("TicketContentPreview", "Description");
      }
      if (PlayButton == null) {
        throw new System.MissingFieldException("TicketContentPreview", "PlayButton");
      }
      if (PlayTrailerButtonText == null) {
        throw new System.MissingFieldException("VideoContentPreview", "PlayTrailerButtonText");
      }

      if (BuyButton == null) {
        throw new System.MissingFieldException("TicketContentPreview", "BuyButton");
      }

      if (TicketsCountTxt == null) {
        throw new System.MissingFieldException("TicketContentPreview", "TicketsCountTxt");
      }
      if (ExclusiveContextTxt == null) {
        throw new System.MissingFieldException("TicketContentPreview", "ExclusiveContextTxt");
      }
      if (BuyButtonTxt == null) {
        throw new System.MissingFieldException("TicketContentPreview", "BuyButtonTxt");
      }
      if (ReplayButton == null) {
        throw new System.MissingFieldException("TicketContentPreview", "ReplayButton");
      }

      if (AcceptButton == null) {
        throw new System.MissingFieldException("TicketContentPreview", "AcceptButton");
      }
      if (CancelButton == null) {
        throw new System.MissingFieldException("TicketContentPreview", "CancelButton");
      }



      if (DefaultLayout == null) {
        throw new System.MissingFieldException("TicketContentPreview", "DefaultLayout");
      }
      if (WifiLayout == null) {
        throw new System.MissingFieldException("TicketContentPreview", "WifiLayout");
      }
      if (CardboardLayout == null) {
        throw new System.MissingFieldException("TicketContentPreview", "CardboardLayout");
      }
      if (BufferingLayout == null) {
        throw new System.MissingFieldException("TicketContentPreview", "BufferingLayout");
      }
      if (WarningLayout == null) {
        throw new System.MissingFieldException("TicketContentPreview", "WarningLayout");
      }



      if (CardboardHeadline == null) {
        throw new System.MissingFieldException("TicketContentPreview", "CardboardHeadline");
      }
      if (CardboardDescription == null) {
        throw new System.MissingFieldException("TicketContentPreview", "CardboardDescription");
      }

      if (BufferingHeadline == null) {
        throw new System.MissingFieldException("TicketContentPreview", "BufferingHeadline");
      }
      if (BufferingDescription == null) {
        throw new System.MissingFieldException("TicketContentPreview", "BufferingDescription");
      }

      if (WifiHeadline == null) {
        throw new System.MissingFieldException("TicketContentPreview", "WifiHeadline");
      }
      if (WifiDescription == null) {
        throw new System.MissingFieldException("TicketContentPreview", "WifiDescription");
      }

      if (WarningHeadline == null) {
        throw new System.MissingFieldException("TicketContentPreview", "WarningHeadline");
      }
      if (WarningDescription == null) {
        throw new System.MissingFieldException("TicketContentPreview", "WarningDescription");
      }

      SetStaticContent();
    }
    #endregion

    #region BaseViewObjectDependentProcedures
    /// <summary>
    /// Removing before adding keeps a single subscription however often the component is enabled.
    /// </summary>
    void OnEnable() {
      EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted -= Purchaser_OnProductPurchaseCompleted;
      EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted += Purchaser_OnProductPurchaseCompleted;
    }

    /// <summary>
    /// Completion events raised while the component is disabled never reach this view.
    /// </summary>
    void OnDisable() {
      EvtelioGame.Instance.Purchaser.OnProductPurchaseCompleted -= Purchaser_OnProductPurchaseCompleted;
    }

    /// <summary>
    /// Fills the texts that do not depend on the ticket. It runs once from Start, while
    /// ticket-dependent text is set in OnDataChanged.
    /// </summary>
    protected void SetStaticContent() {
      ExclusiveContextTxt.text = LocalizationSupport.GetString("ticketExclusiveContent");
      CardboardHeadline.text = LocalizationSupport.GetString("enalbeCardboardMode");
      CardboardDescription.text = string.Empty;
      WifiHeadline.text = LocalizationSupport.GetString("wifiStateHead");
      WifiDescription.text = LocalizationSupport.GetString("wifiStateDesc");
      WarningHeadline.text = LocalizationSupport.GetString("warningHead");
      PlayTrailerButtonText.text = LocalizationSupport.GetString("trailerHead");
    }

    /// <summary>
    /// Data other than a TicketVO leaves the previous content and state in place. The closing State
    /// = Default re-runs the buy-button check in OnViewStateChanged, so the button text that stays
    /// visible comes from the videoBuy_Btn string, not ticketBuyButton.
    /// </summary>
    protected override void OnDataChanged() {
      var ticket = TryGetDataAs<global::Services.VO.TicketVO>();
      if (ticket == null) {
        return;
      }

      // The image arrives asynchronously; it is used only while its ticket is still shown.
      global::Services.ImageLoader.GetImage(ticket.Images.Selection, (result) => {
        if (TryGetDataAs<global::Services.VO.TicketVO>() == ticket) {
          DetailImage.sprite = result.AsSprite();
        }
      });

      DefaultHeadine.text = ticket.Title;
      DefaultDescription.text = ticket.Description;

      BufferingHeadline.text = ticket.Title;

      // A price is shown only when the ticket has a store id, the purchaser is initialized and its
      // product list contains that id. Any failed condition disables buying and shows the error
      // label.
      var id = DataVOUtils.GetStoreIdentifierFromTicket(ticket);
      if (!string.IsNullOrEmpty(id) && EvtelioGame.Instance.Purchaser.IsInitialized() &&
              EvtelioGame.Instance.Purchaser.ProductList.ContainsKey(id)) {
        var product = EvtelioGame.Instance.Purchaser.ProductList[id];

        BuyButtonTxt.text = string.Format(LocalizationSupport.GetString("ticketBuyButton"), product.FormattedPrice);
        // In persistent cardboard mode OnBuyButtonClicked opens the cardboard dialog instead of
        // buying, and the label gets an extra localized line.
        if (VideoSetup.Instance.PersistentCardboardMode) {
          BuyButtonTxt.text += ("\n" + LocalizationSupport.GetString("buy2dExtension"));
        }
        BuyButton.interactable = true;


      } else {
        BuyButtonTxt.text = LocalizationSupport.GetString("videoBuyError_Btn");
        BuyButton.interactable = false;
      }

      // The exclusive-content note is hidden for every ticket.
      ExclusiveContextTxt.gameObject.SetActive(false);

      // Counts available vouchers whose ContentId matches the ticket. Zero hides the badge, shows
      // 0 and disables the ticket button; any other count shows the badge and enables it.
      var AmmountOfTicketsOfThisType = VoucherSetup.Instance.AvailableVouchers.Where(x => x.ContentId == ticket.ContentID).ToArray().Length;
      if (AmmountOfTicketsOfThisType > 0) {
        TicketsCountTxt.text = AmmountOfTicketsOfThisType > 99 ? string.Format("{0}+", AmmountOfTicketsOfThisType) : AmmountOfTicketsOfThisType.ToString();
        TicketsCountTxt.transform.parent.gameObject.SetActive(true);
        TicketButton.interactable = true;
      } else {
        TicketsCountTxt.text = "0";
        TicketsCountTxt.transform.parent.gameObject.SetActive(false);
        TicketButton.interactable = false;
      }

      // Play needs a Videos object with at least one of the two trailer qualities set.
      PlayButton.interactable = ticket.Videos != null &&
              (ticket.Videos.TrailerHigh != null || ticket.Videos.TrailerLow != null);

      // A newly shown ticket always starts with Play, not Replay.
      hasAlreadyPlayedVideo = false;
      State = ViewState.Default;
    }

    /// <summary>
    /// Without ticket data nothing changes, not even the layouts. Otherwise the layout for the
    /// target state is activated and the other four are deactivated before the buttons are set.
    /// </summary>
    private void OnViewStateChanged(ViewState to) {
      var ticket = TryGetDataAs<global::Services.VO.TicketVO>();
      if (ticket == null) {
        return;
      }

      DefaultLayout.SetActive(to == ViewState.Default);
      BufferingLayout.SetActive(to == ViewState.Buffering);
      WifiLayout.SetActive(to == ViewState.Wifi);
      CardboardLayout.SetActive(to == ViewState.Cardboard);
      WarningLayout.SetActive(to == ViewState.Warning);

      // Stopping on every change keeps the text cycling only in Buffering and prevents two cycles
      // when Buffering is entered again.
      if (textCoroutine != null) {
        StopCoroutine(textCoroutine);
        textCoroutine = null;
      }

      switch (to) {
      // Default is the only state that shows the ticket button; Play or Replay follows
      // hasAlreadyPlayedVideo.
      case ViewState.Default:
        AcceptButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(false);
        TicketButton.gameObject.SetActive(true);
        PlayButton.gameObject.SetActive(!hasAlreadyPlayedVideo);
        ReplayButton.gameObject.SetActive(hasAlreadyPlayedVideo);

        var id = DataVOUtils.GetStoreIdentifierFromTicket(ticket);
        if (!string.IsNullOrEmpty(id) && EvtelioGame.Instance.Purchaser.IsInitialized() &&
                EvtelioGame.Instance.Purchaser.ProductList.ContainsKey(id)) {
          var product = EvtelioGame.Instance.Purchaser.ProductList[id];

          BuyButtonTxt.text = string.Format(LocalizationSupport.GetString("videoBuy_Btn"), product.FormattedPrice);
          if (VideoSetup.Instance.PersistentCardboardMode) {
            BuyButtonTxt.text += ("\n" + LocalizationSupport.GetString("buy2dExtension"));
          }
          BuyButton.interactable = true;
        } else {
          BuyButtonTxt.text = LocalizationSupport.GetString("videoBuyError_Btn");
          BuyButton.interactable = false;
        }
        // Logged on every entry into Default. id may be null or empty here and then appears blank
        // in the message.
        RemoteLog.Log("Information", "Product " + id + " is purchaseable and " + (BuyButton.interactable ? "ready to buy" : "not ready to buy."));
        break;
      // Wifi and Cardboard share the Accept/Cancel pair; OnAcceptButtonClicked and
      // OnCancelButtonClicked read State to decide what each button means.
      case ViewState.Wifi:
      case ViewState.Cardboard:
        PlayButton.gameObject.SetActive(false);
        AcceptButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(true);
        ReplayButton.gameObject.SetActive(false);
        TicketButton.gameObject.SetActive(false);
        break;
      // Every button is hidden while buffering, and the description starts cycling.
      case ViewState.Buffering:
        PlayButton.gameObject.SetActive(false);
        AcceptButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(false);
        ReplayButton.gameObject.SetActive(false);
        TicketButton.gameObject.SetActive(false);
        textCoroutine = StartCoroutine(CycleText());
        break;
      // Only Accept is offered, and OnAcceptButtonClicked returns to Default from here.
      case ViewState.Warning:
        PlayButton.gameObject.SetActive(false);
        AcceptButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(false);
        ReplayButton.gameObject.SetActive(false);
        TicketButton.gameObject.SetActive(false);
        WarningDescription.text = LocalizationSupport.GetString("warningStreamDesc");
        break;
      // Reached by ViewState.None.
      default:
        throw new System.IndexOutOfRangeException(to.ToString() + " is unknown type!");
      }
    }
    #endregion

    #region PublicUnityActionProcedures
    /// <summary>
    /// Any playback error switches to Warning.
    /// </summary>
    public void VideoError(object o, VideoErrorEventArgs args) {
      State = ViewState.Warning;
    }

    public void VideoEnded(object o, VideoEndedEventArgs args) {
      // Set before State so the Default layout shows Replay. With no ticket the error is logged,
      // the state change then does nothing, and the view still switches back.
      hasAlreadyPlayedVideo = true;
      var ticket = TryGetDataAs<global::Services.VO.TicketVO>();
      if (ticket == null) {
        RemoteLog.LogError("ProductData found empty after VideoEnded....");
      }

      State = ViewState.Default;
      MenuSwitcher.Instance.SwitchViewBack();
    }

    /// <summary>
    /// Sets the next view to voucher selection and switches to it; the callback then clears the
    /// navigation stack and pushes only MainMenue.
    /// </summary>
    public void OnTicketButtonClicked() {
      UiSFX.Instance.Click();
      Debug.Log("TicketContentPreview - TicketButton CLICKED");
      DataTransferController.Instance.setNextView(MenuSwitcher.Screen.VoucherSelection);
      MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VoucherSelection, () => {
        MenuSwitcher.Instance.NavigationStack.Clear();
        MenuSwitcher.Instance.NavigationStack.Push(MenuSwitcher.Screen.MainMenue);
      });
    }

    /// <summary>
    /// In persistent cardboard mode no purchase starts: the cardboard dialog opens and any result
    /// returns the view to Default. Otherwise buying needs a non-empty store id and an initialized
    /// purchaser, but unlike OnDataChanged it does not check the product list.
    /// </summary>
    public void OnBuyButtonClicked() {
      UiSFX.Instance.Click();
      if (VideoSetup.Instance.PersistentCardboardMode) {
        UiSFX.Instance.Click();
        MenuSwitcher.Instance.ShowCardboardDialog((result) => {
          State = ViewState.Default;
        });
        return;
      }
      var ticket = TryGetDataAs<global::Services.VO.TicketVO>();
      if (ticket != null) {
        var id = DataVOUtils.GetStoreIdentifierFromTicket(ticket);
        if (!string.IsNullOrEmpty(id) && EvtelioGame.Instance.Purchaser.IsInitialized()) {
          EvtelioGame.Instance.Purchaser.BuyProductById(id);
          // Stays disabled until Purchaser_OnProductPurchaseCompleted re-enables it, whatever the
          // outcome.
          BuyButton.interactable = false;
        } else {
          string errorMessage;
          // Error code 9000 marks a missing store id or an uninitialized purchaser; if formatting
          // the localized string throws, the message without a code is used.
          try {
            errorMessage = string.Format(LocalizationSupport.GetString("genericPurchaseErrorWithCodeDesc"), 9000);
          } catch {
            errorMessage = LocalizationSupport.GetString("genericPurchaseErrorDesc");
          }

          MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("genericPurchaseErrorHead"),
              errorMessage, () => {

              }, PopupDialog.BackgroundImgType.Transparent );
        }
      } else {
        MenuSwitcher.Instance.ShowOKPopupDialog( LocalizationSupport.GetString("genericPurchaseErrorHead"),
                        LocalizationSupport.GetString("genericPurchaseErrorDesc"), () => {

                        }, PopupDialog.BackgroundImgType.Transparent );
      }
    }
    #endregion

    #region PublicInputProdecures
    /// <summary>
    /// The meaning depends on State. In Cardboard it enables cardboard and plays, in Warning it
    /// returns to Default, and in Wifi it takes the mobile-data consent and continues as
    /// OnPlayButtonClicked would after its wifi check. Other states ignore it.
    /// </summary>
    public void OnAcceptButtonClicked() {
      UiSFX.Instance.Click();
      switch (State) {
      case ViewState.Cardboard:
        VideoSetup.Instance.UseCardboard(true);
        PlayVideo();
        break;
      case ViewState.Warning:
        State = ViewState.Default;
        break;
      case ViewState.Wifi:
        if (VideoSetup.Instance.GetIsDownload()) {
          /* Interaction is handled on click of Play-Button! */
        } else if (SkipCardboardState()) {
          PlayVideo();
        } else {
          State = ViewState.Cardboard;
        }
        break;
      }
    }

    /// <summary>
    /// Cancelling the cardboard prompt still plays, without cardboard, while cancelling the Wifi
    /// prompt returns to Default.
    /// </summary>
    public void OnCancelButtonClicked() {
      UiSFX.Instance.Click();
      switch (State) {
      case ViewState.Cardboard:
        VideoSetup.Instance.UseCardboard(false);
        PlayVideo();
        break;
      case ViewState.Wifi:
        State = ViewState.Default;
        break;
      }
    }

    /// <summary>
    /// Offline shows a popup and stops. With ticket videos it sets trailer mode, then on wifi goes
    /// straight to the cardboard prompt or playback, and off wifi enters Wifi so the user confirms
    /// first. For example, on mobile data a non-VR, non-tablet phone with a gyroscope and no
    /// persistent cardboard mode goes to Wifi, then to Cardboard after Accept, then to Buffering.
    /// </summary>
    public void OnPlayButtonClicked() {
      UiSFX.Instance.Click();
      if( NetworkHelper.IsOffline()) {
        MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("wifiStateHead"),
                        LocalizationSupport.GetString("internetStateDesc"), () => {

                        }, PopupDialog.BackgroundImgType.Transparent);
        return;
      }


      var ticket = TryGetDataAs<global::Services.VO.TicketVO>();
      if (ticket != null && ticket.Videos != null) {
        VideoSetup.Instance.DoTrailer(true);
        if (NetworkHelper.IsWifiOn()) {
          if (SkipCardboardState()) {
            PlayVideo();
          } else {
            State = ViewState.Cardboard;
          }
        } else {
          State = ViewState.Wifi;
        }
      } else {
        RemoteLog.LogError("Play button interaction for invalid or incorrect ticket data object found!");
      }
    }

    /// <summary>
    /// Unlike Play it skips the network checks and the DoTrailer call, going straight to the
    /// cardboard prompt or playback.
    /// </summary>
    public void OnReplayButtonClicked() {
      UiSFX.Instance.Click();
      if (SkipCardboardState()) {
        PlayVideo();
      } else {
        State = ViewState.Cardboard;
      }
    }

    public void OnAfterVideoAbortClicked() {
      UiSFX.Instance.Click();
      State = ViewState.Default;
    }
    #endregion

    #region PrivateDependentProcedures
    /// <summary>
    /// With the mono-screen camera fakeFirstFrame runs before Play; entering Buffering then hides
    /// all buttons and starts the text cycle.
    /// </summary>
    void PlayVideo() {
      if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera) { VideoSetup.Instance.CurrentMediaPlayer.fakeFirstFrame(); }
      VideoSetup.Instance.Play();
      State = ViewState.Buffering;
    }

    /// <summary>
    /// True when any of these holds: the camera manager is already in VR, the device lacks a
    /// gyroscope in a non-debug build, persistent cardboard mode is on, or the device is a tablet.
    /// Debug builds never count as lacking a gyroscope.
    /// </summary>
    bool SkipCardboardState() {
      bool hasNoGyro = !SystemInfo.supportsGyroscope && !Debug.isDebugBuild;
      bool hasEnabledPersistentCardboardMode = VideoSetup.Instance.PersistentCardboardMode;
      return lanroLia_CameraManager.Instance.IsVR() || hasNoGyro || hasEnabledPersistentCardboardMode || EvtelioGame.Instance.IsTablet;
    }
    #endregion

    #region ActionProcedures
    /// <summary>
    /// The handler does not compare the completed product with the shown ticket, so every
    /// completion while enabled is applied to the current ticket.
    /// </summary>
    void Purchaser_OnProductPurchaseCompleted(object sender, PurchaseCompletedEventArgs e) {
      var ticket = TryGetDataAs<global::Services.VO.TicketVO>();

      // Re-enabled on success and failure alike.
      BuyButton.interactable = true;
      if (e.Succeeded) {
        // The voucher is created first so the recount below includes it and the badge becomes
        // visible.
        VoucherSetup.Instance.CreateVoucherFromTicket(this.Data as global::Services.VO.TicketVO, e.TransactionId);

        var currentCount = VoucherSetup.Instance.AvailableVouchers.Where(x => x.ContentId == ticket.ContentID).ToArray().Length;
        TicketsCountTxt.transform.parent.gameObject.SetActive(true);
        TicketsCountTxt.text = currentCount > 99 ? string.Format("{0}+", currentCount) : currentCount.ToString();

        // A positive BonusContent is a product id looked up in the service proxy's product list; a
        // missing product or a null store id skips the bonus silently.
        if (ticket.BonusContent > 0) {
          var product = EvtelioGame.Instance.ServiceProxy.AllAvailableProducts.FirstOrDefault(x => x.Id == ticket.BonusContent);
          if (product != null) {
            var id = DataVOUtils.GetStoreIdentifierFromProduct(product);
            if (id != null) {
              EvtelioGame.Instance.Purchaser.addBonusContent(id);
            }
          }
        }
        TicketButton.interactable = true;

        // Reports the name of the current OS store along with the ticket id and transaction id.
        Evtelio.Services.GoogleAnalytics.Event.BuyTicketSucceeded(System.Enum.GetName(typeof(Store), VoucherSetup.getOsStore()), "Id: " + ticket.Id, e.TransactionId);
      } else {
        // A user cancel is only reported to analytics, with no popup.
        if (e.Reason != null && e.Reason.Value == PurchaseFailureReason.UserCancelled) {
          Evtelio.Services.GoogleAnalytics.Event.BuyTicketCanceled(System.Enum.GetName(typeof(Store), VoucherSetup.getOsStore()), "Id: " + ticket.Id, (int)e.Reason.Value);
        } else {
          string buyErrorMessage;
          // The error code is 9010 plus the failure reason's numeric value. A null Reason also
          // reaches this branch: reading Reason.Value throws inside the try, and the catch uses
          // the message without a code.
          try {
            buyErrorMessage = string.Format(LocalizationSupport.GetString("genericPurchaseErrorWithCodeDesc"), 9010 + (int)e.Reason.Value);
          } catch {
            buyErrorMessage = LocalizationSupport.GetString("genericPurchaseErrorDesc");
          }


          MenuSwitcher.Instance.ShowOKPopupDialog(LocalizationSupport.GetString("genericPurchaseErrorHead"),
              buyErrorMessage, () => {

              }, PopupDialog.BackgroundImgType.Transparent);
        }

      }
    }
    #endregion

    #region VisiblityControlProcedures
    /// <summary>
    /// Shows one of videoStreamDesc1 to videoStreamDesc8, since the int overload of Random.Range
    /// excludes its upper bound. After three seconds it starts a fresh run of itself and stores it
    /// in textCoroutine instead of looping, ending only when OnViewStateChanged stops it or Unity
    /// stops the object's coroutines.
    /// </summary>
    System.Collections.IEnumerator CycleText() {
      BufferingDescription.text = LocalizationSupport.GetString("videoStreamDesc" + Random.Range(1, 9));
      yield return new WaitForSeconds(3.0f);
      textCoroutine = StartCoroutine(CycleText());
    }
    #endregion
  }
}
