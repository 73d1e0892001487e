/*
 * Shows one voucher's details and a QR code of the purchase id that VoucherSetup derives from it.
 * OnDataChanged fills the texts and image, builds a 128 QR texture for the small image and decides
 * whether the loupe is tappable. The fullscreen and save actions each rebuild a 1024 texture.
 * Saving instantiates the render prefab, handles its renderReady event in qrRenderFinished and
 * saves the rendered ticket through ScreenshotManager. The outcome is reported in
 * ScreenshotManager_OnImageSaved, which is subscribed only while the component is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Services.VO;
using Evtelio.QRCode;
using Services;

///<summary>
/// The Voucher Detail Content
/// </summary>
namespace Evtelio.UI
{
	public class VouchesContentController : BaseViewObject
	{
		#region properties
		/// <summary>
		/// Read-only accessors for the serialized texts; OnDataChanged writes the values through
		/// them.
		/// </summary>
		public Text ParkHeader { get { return parkHeader; } }

		[SerializeField]
		private Text parkHeader;

		public Text ParkName { get { return parkName; } }

		[SerializeField]
		private Text parkName;

		public Text RideHeader { get { return rideHeader; } }

		[SerializeField]
		private Text rideHeader;

		public Text RideName { get { return rideName; } }

		[SerializeField]
		private Text rideName;

		public Text PurchaseHeader { get { return purchaseHeader; } }

		[SerializeField]
		private Text purchaseHeader;

		public Text PurchaseNumber { get { return purchaseNumber; } }

		[SerializeField]
		private Text purchaseNumber;

		[SerializeField]
		private Image contentImg;	// has purchase specific content

		[SerializeField]
		private Image qrCodeImg;	// has purchase specific content

		[SerializeField]
		private Image qrCodeLoupe;

		[SerializeField]
		private QRCodeController qrCodeController;
		/// <summary>
		/// These are copies owned by this component, so OnDisable destroys them here. The large one
		/// is rebuilt on every fullscreen or save click.
		/// </summary>
		private Texture2D smallQRCodeTexture;
		private Texture2D largeQRCodeTexture;

		/// <summary>
		/// Instantiated anew for each save. qrRenderRoot and qrRenderCont point at the current
		/// instance until qrRenderFinished destroys it, so a second save started before the first
		/// finishes replaces them.
		/// </summary>
		[SerializeField]
		private GameObject qrRenderSystem;
		private GameObject qrRenderRoot;
		private RenderQRController qrRenderCont;
		#endregion properties

		/// <summary>
		/// Throws when an Inspector reference is missing, which ends Start before the headers are
		/// set.
		/// </summary>
		void Start ()
		{
			if (parkHeader == null) {
				throw new System.NullReferenceException ("Park Header property is empty. Please drag a Text to the " + GetType () + " prefab.");
			}
			if (parkName == null) {
				throw new System.NullReferenceException ("Park Name property is empty. Please drag a Text to the " + GetType () + " prefab.");
			}
			if (rideHeader == null) {
				throw new System.NullReferenceException ("Ride Header property is empty. Please drag a Text to the " + GetType () + " prefab.");
			}
			if (rideName == null) {
				throw new System.NullReferenceException ("RideName property is empty. Please drag a Text to the " + GetType () + " prefab.");
			}
			if (purchaseHeader == null) {
				throw new System.NullReferenceException ("Purchase Header property is empty. Please drag a Text to the " + GetType () + " prefab.");
			}
			if (PurchaseNumber == null) {
				throw new System.NullReferenceException ("Purchase Number property is empty. Please drag a Text to the " + GetType () + " prefab.");
			}
			if (contentImg == null) {
				throw new System.NullReferenceException ("Content Image property is empty. Please drag a Image to the " + GetType () + " prefab.");
			}
			if (qrCodeImg == null) {
				throw new System.NullReferenceException ("QR Code property is empty. Please drag a Image to the " + GetType () + " prefab.");
			}
			if (qrCodeLoupe == null) {
				throw new System.NullReferenceException ("Loupe image property is empty. Please drag a Image to the " + GetType () + " prefab.");
			}
			if (qrRenderSystem == null) {
				throw new System.NullReferenceException ("Qr code render system property is empty. Please drag a Prefab to " + GetType () + ".");
			}
			// The headers do not depend on the voucher, so they are set once here rather than in
			// OnDataChanged.
			SetStaticContent ();
		}

		void OnEnable ()
		{
			// Removing the handler first stops repeated enables from attaching it twice; removing
			// a handler that is not attached does nothing.
			ScreenshotManager.OnImageSaved -= ScreenshotManager_OnImageSaved;
			ScreenshotManager.OnImageSaved += ScreenshotManager_OnImageSaved;
		}

		void OnDisable ()
		{
			// While disabled, save results are not handled, so a save that finishes after the view
			// closes gets no popup and no gallery binding.
			ScreenshotManager.OnImageSaved -= ScreenshotManager_OnImageSaved;
			// Textures are Unity objects freed only by Destroy. The fields are not nulled, but
			// Unity's null check treats destroyed objects as null afterwards.
			if (smallQRCodeTexture != null) {
				Destroy (smallQRCodeTexture);
			}
			if (largeQRCodeTexture != null) {
				Destroy (largeQRCodeTexture);
			}
		}

		private void SetStaticContent ()
		{
			parkHeader.text = LocalizationSupport.GetString ("vouchesParkHead");
			rideHeader.text = LocalizationSupport.GetString ("vouchesCoasterHead");
			purchaseHeader.text = LocalizationSupport.GetString ("vouchesPurchaseIdHead");
		}

		protected override void OnDataChanged ()
		{
			var productData = TryGetDataAs <VoucherVO> ();
			if (productData == null) {
				return;
			}
			Calladex.RemoteLog.Log ("VoucherDetail", "Data updated of product " + productData.TransactionId);

			ImageLoader.GetImage (productData.Images.Selection, result => contentImg.sprite = result.AsSprite ());
			ParkName.text = productData.ParkTitle;
			RideName.text = productData.CoasterTitle;
			PurchaseNumber.text = productData.TicketId;

			// The encoder's pixels are copied into a new texture owned here, so OnDisable can
			// destroy it without touching the encoder's own texture.
			Texture2D encodedTexture = CreateSmallQRCodeTexture ();
			if (smallQRCodeTexture != null) {
				Destroy (smallQRCodeTexture);
			}
			smallQRCodeTexture = new Texture2D (encodedTexture.width, encodedTexture.height);
			Color[] pixels = encodedTexture.GetPixels (0, 0, encodedTexture.width, encodedTexture.height);
			smallQRCodeTexture.SetPixels (pixels);
			smallQRCodeTexture.Apply ();

			// The sprite covers the whole texture, with its pivot at the bottom-left and one pixel
			// per unit.
			Sprite output = Sprite.Create (smallQRCodeTexture,
				new Rect (0, 0, smallQRCodeTexture.width, smallQRCodeTexture.height),
				new Vector2 (0.0f, 0.0f), 1.0f);

			qrCodeImg.sprite = output;

			// activate loupe only if device has a monoscreen
			bool isVisible = lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera;
			qrCodeLoupe.gameObject.SetActive (isVisible);

			// The loupe's parent holds the optional tap target. Enabling its Button and
			// BoxCollider together with the loupe makes the fullscreen QR action reachable only on
			// a mono screen.
			Button qrButton = qrCodeLoupe.transform.parent.gameObject.GetComponent<Button> ();
			if (qrButton != null) {
				qrButton.enabled = isVisible;
			}

			BoxCollider qrCollider = qrCodeLoupe.transform.parent.gameObject.GetComponent<BoxCollider> ();
			if (qrCollider != null) {
				qrCollider.enabled = isVisible;
			}
		}

		/// <summary>
		/// Asks for confirmation first; the no branch does nothing. On yes, it logs the deletion by
		/// ticket id, removes the voucher and goes back if other vouchers remain. Otherwise it
		/// switches to the main menu with a callback that clears the navigation stack.
		/// </summary>
		public void OnDeleteVouchesClicked ()
		{
			UiSFX.Instance.Click ();
			var productData = TryGetDataAs <VoucherVO> ();
			if (productData != null) {
				MenuSwitcher.Instance.ShowYesNoPopupDialog (
					LocalizationSupport.GetString ("deleteVoucherHead"),
					LocalizationSupport.GetString ("deleteVoucherDesc"),
					delegate() {
						Evtelio.Services.GoogleAnalytics.Event.DeleteBoughtVoucher (productData.TicketId);
						VoucherSetup.Instance.DeleteVoucher (productData);
						if (VoucherSetup.Instance.VouchersAvailable) {
							MenuSwitcher.Instance.SwitchViewBack ();
						} else {
							MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.MainMenue, () => {
								MenuSwitcher.Instance.NavigationStack.Clear ();
							});
						}
					},
					delegate() {});
			} else {
				Debug.LogError ("VouchesContentController::OnDeleteVouchesClicked: Data object found empty");
			}
		}

		/// <summary>
		/// Opens a fullscreen dialog to show the qr code large
		/// Use this for monoscreen compatibility
		/// </summary>
		public void OnShowFullscreenQRCodeClicked ()
		{
			// The earlier large texture is destroyed and nulled before the rebuild, so repeated
			// clicks keep at most one alive.
			UiSFX.Instance.Click ();
			if (largeQRCodeTexture != null) {
				Destroy (largeQRCodeTexture);
				largeQRCodeTexture = null;
			}
			Texture2D encodedTexture = CreateLargeQRCodeTexture ();
			largeQRCodeTexture = new Texture2D (encodedTexture.width, encodedTexture.height);
			Color[] pixels = encodedTexture.GetPixels (0, 0, encodedTexture.width, encodedTexture.height);
			largeQRCodeTexture.SetPixels (pixels);
			largeQRCodeTexture.Apply ();

			var productData = TryGetDataAs <VoucherVO> ();
			if (productData != null && largeQRCodeTexture != null) {
				MenuSwitcher.Instance.ShowQRCodeFullscreenDialog (largeQRCodeTexture, qrCodeImg.transform.position);
			} else {
				Debug.LogError ("VouchesContentController::OnShowFullscreenQRCodeClicked: Data object found empty");
			}
		}

		/// <summary>
		/// Saves the ticket as an image to the gallery,
		/// a notification appears to give user feedback about saving
		/// </summary>
		public void OnShareViaEmailClicked ()
		{
			// Rebuilds the large texture the same way as the fullscreen action, because the render
			// step takes it as input.
			UiSFX.Instance.Click ();
			if (largeQRCodeTexture != null) {
				Destroy (largeQRCodeTexture);
				largeQRCodeTexture = null;
			}

			Texture2D encodedTexture = CreateLargeQRCodeTexture ();
			largeQRCodeTexture = new Texture2D (encodedTexture.width, encodedTexture.height);
			Color[] pixels = encodedTexture.GetPixels (0, 0, encodedTexture.width, encodedTexture.height);
			largeQRCodeTexture.SetPixels (pixels);
			largeQRCodeTexture.Apply ();

			var productData = TryGetDataAs<VoucherVO> ();
			// The second condition uses Unity's implicit bool conversion, which is true for a live
			// texture.
			if (productData != null && largeQRCodeTexture) {
				// Without storage permission, no save is attempted. The dialog only requests
				// permission, and both request callbacks are empty, so the user must tap save
				// again after granting it.
				if (!UniAndroidPermission.IsPermitted (AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
					Calladex.RemoteLog.Log ("Debug", "min one permission not given");
					MenuSwitcher.Instance.ShowYesNoPopupDialog (
						LocalizationSupport.GetString ("permissionHead"),
						LocalizationSupport.GetString ("permissionDesc"),
						delegate() {
							UniAndroidPermission.RequestPremission (AndroidPermission.WRITE_EXTERNAL_STORAGE,
								delegate() {
								},
								delegate() {
								});
						},
						delegate() {});
				} else {
					// render system is given the serialized render prefab
					Calladex.RemoteLog.Log ("Debug", "All permissions granted");
					qrRenderRoot = Instantiate (qrRenderSystem);
					qrRenderCont = qrRenderRoot.GetComponent<RenderQRController> ();
					// when rendering is finished, the image is saved in qrRenderFinished
					qrRenderCont.renderReady += qrRenderFinished;
					qrRenderCont.renderVoucher (productData, largeQRCodeTexture);
				}
			} else {
				Debug.LogError ("VouchesContentController::OnShareViaEmailClicked: Data object found empty");
			}
		}

		/// <summary>
		/// After the QR-Code is rendered into the RenderTexture, save the image
		/// </summary>
		public void qrRenderFinished (object sender, EventArgs args)
		{
			// Copies the rendered ticket from qrRenderCont's RenderTexture into an RGB24 texture
			// without mipmaps. ReadPixels reads from RenderTexture.active, so that is set first,
			// and Apply commits the pixels. The image is then saved as jpg under the ticket id in
			// the EvtelioTickets album.
			var productData = TryGetDataAs<VoucherVO> ();
			if (productData != null) {
				Texture2D savedImage = new Texture2D (qrRenderCont.renderTexture.width, qrRenderCont.renderTexture.height,
					TextureFormat.RGB24, false);

				RenderTexture.active = qrRenderCont.renderTexture;
				savedImage.ReadPixels (new
					UnityEngine.Rect (0, 0, qrRenderCont.renderTexture.width, qrRenderCont.renderTexture.height), 0, 0);
				savedImage.Apply ();

				// Save Image to gallery
				// The user is inform of the success by ScreenshotManager_OnImageSaved()
				ScreenshotManager.SaveImage (savedImage, productData.TicketId, "EvtelioTickets", "jpg");

			}
			// Cleanup runs even when the voucher is gone. It resets the active RenderTexture,
			// destroys the render texture at once, destroys the render system instance and unloads
			// unused assets.
			RenderTexture.active = null;
			// Cleanup used objects
			DestroyImmediate (qrRenderCont.renderTexture);
			Destroy (qrRenderRoot);
			qrRenderRoot = null;
			Resources.UnloadUnusedAssets ();
		}

		/// <summary>
		/// Informs the user whether saving the ticket image succeeded
		/// </summary>
		private void ScreenshotManager_OnImageSaved (string path)
		{
			Calladex.RemoteLog.Log ("Information", "ScreenshotManager_OnImageSaved result: " + path);

			// Empty, DENIED, TIMEOUT and NOTSAVED count as failures; any other string is taken as
			// the saved file path. For example, TIMEOUT shows the failure popup, while a real path
			// is bound to the shown voucher and shows the success popup.
			if (String.IsNullOrEmpty (path) || path == "DENIED" || path == "TIMEOUT" || path == "NOTSAVED") {
				Calladex.RemoteLog.Log ("Information", "Failed to save image to " + path);
				MenuSwitcher.Instance.ShowOKPopupDialog(
					LocalizationSupport.GetString ("saveTicketFailedHead"),
					LocalizationSupport.GetString ("saveTicketFailedDesc"),
					delegate() {
					},
					PopupDialog.BackgroundImgType.Transparent);
			} else {
				var voucher = TryGetDataAs<VoucherVO> ();
				VoucherSetup.Instance.AddVoucherGalleryBinding (voucher, path);

				Calladex.RemoteLog.Log ("Information", "Image successfully saved to " + path);
				MenuSwitcher.Instance.ShowOKPopupDialog(
					LocalizationSupport.GetString ("saveTicketSucceededHead"),
					LocalizationSupport.GetString ("saveTicketSucceededDesc"),
					delegate() {
					},
					PopupDialog.BackgroundImgType.Transparent);

				VoucherSetup.Instance.PrintGalleryIds ();
			}
		}

		/// <summary>
		/// Creates the texture for the small qr code in the voucher detail view
		/// </summary>
		/// <returns>The small qr code texture.</returns>
		public Texture2D CreateSmallQRCodeTexture ()
		{
			// Passes the purchase id, 128 and 0, the encoder's logo ratio, and then fully
			// transparent white and opaque black as the two colors.
			var productData = TryGetDataAs<VoucherVO> ();
			return qrCodeController.Encode (
				VoucherSetup.Instance.GetPurchaseIdFromVoucher (productData),
				128, 
				0, 
				qrCodeController.e_EmbedLogoRatio, 
				new Color (1, 1, 1, 0f),
				Color.black); 
		}

		/// <summary>
		/// Creates the texture for the large qr code in the voucher detail view
		/// </summary>
		/// <returns>The large qr code texture.</returns>
		public Texture2D CreateLargeQRCodeTexture ()
		{
			// Encodes the same purchase id with 1024 instead of 128 and leaves the remaining
			// arguments to Encode's optional defaults.
			var productData = TryGetDataAs<VoucherVO> ();
			return qrCodeController.Encode (
				VoucherSetup.Instance.GetPurchaseIdFromVoucher (productData),
				1024
			);
		}
	}// end of class
} // end of namespace
