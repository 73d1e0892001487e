/*
 * Handles the settings screen: restoring purchases, opening the imprint screen and toggling mute.
 * The restore result arrives later through the purchaser's OnRestoreFinished event. The screen
 * listens to that event only while enabled and answers with a success or failure popup.
 */
using Evtelio.Purchase;
using Evtelio.Purchase.Event;
using Evtelio.Services.GoogleAnalytics;
using Calladex;

namespace Evtelio.UI
{
    /// <summary>
    /// Logic for the Settings Screen
    /// </summary>
    public class SettingsController : ViewController
    {
		/// <summary>
		/// Register the Callback for finish of Restore Transactions
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			// Removing before adding keeps a single subscription even if OnEnable runs twice
			// without OnDisable, so one restore cannot show two popups.
			EvtelioGame.Instance.Purchaser.OnRestoreFinished -= PurchaserOnOnRestoreFinished;
			EvtelioGame.Instance.Purchaser.OnRestoreFinished += PurchaserOnOnRestoreFinished;
		}

		/// <summary>
		/// Shows a Popup if Restore was succesful or not (depend on the given RestoreProductsEventArgs)
		/// </summary>
		private void PurchaserOnOnRestoreFinished(object sender, RestoreProductsEventArgs restoreProductsEventArgs)
		{
			RemoteLog.Log("IAP", "Restore is finished with: " + restoreProductsEventArgs.Succeeded);
			string headline = restoreProductsEventArgs.Succeeded ? LocalizationSupport.GetString("RestoreVideoPurchasesHead_Success") : LocalizationSupport.GetString("RestoreVideoPurchasesHead_no_success");
			string message = restoreProductsEventArgs.Succeeded ? LocalizationSupport.GetString("RestoreVideoPurchasesDesc_Success") : LocalizationSupport.GetString("RestoreVideoPurchasesDesc_no_success");
			// The OK callback is empty, so closing the popup only dismisses it.
			MenuSwitcher.Instance.ShowOKPopupDialog(headline, message, () => { }, PopupDialog.BackgroundImgType.Transparent); 
		}

		void OnDisable()
		{
			EvtelioGame.Instance.Purchaser.OnRestoreFinished -= PurchaserOnOnRestoreFinished;
		}

		/// <summary>
		/// Refreshes the Purchases
		/// </summary>
		public void OnRefreshPurchasesClicked()
		{
			UiSFX.Instance.Click();
			// Only starts the restore. The popup comes from the event handler, and none appears if
			// this screen is disabled before the event fires.
			EvtelioGame.Instance.Purchaser.RestorePurchases();
			Evtelio.Services.GoogleAnalytics.Event.RestoreTransaction();
		}

		/// <summary>
		/// Navigates to ImpressumScreen
		/// </summary>
		public void OnImpressumClicked()
		{
			UiSFX.Instance.Click();

			// Unlike the main menu handlers, this switches screens first and stores the next view
			// afterwards, passing the Screen value instead of a number.
			MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.Impressum);
			DataTransferController.Instance.setNextView(MenuSwitcher.Screen.Impressum);
		}

		/// <summary>
		/// Mute the game
		/// </summary>
		public void OnMuteClicked()
		{
			UiSFX.Instance.Click();

			UiSFX.Instance.MuteToggle();
		}
	}
}
