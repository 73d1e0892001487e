/*
 * Runs the main menu screen. On Start it checks that every serialized text and button reference is
 * assigned, fills the three labels with localized strings, and decides which buttons can be used.
 * Each click handler plays the click sound. Most handlers then store a view number in
 * DataTransferController before asking MenuSwitcher to switch screens. OnEnable re-reads voucher
 * availability each time the screen becomes active and may queue the new-data dialog. The back
 * button only acts in Cardboard mode, where it returns the camera to the mono screen view.
 */
using UnityEngine;
using UnityEngine.UI;



namespace Evtelio.UI
{
    /// <summary>
    /// Logic Class for the MainMenue Screen
    /// </summary>
    public class MainMenueController : ViewController
    {
        /// <summary>Reference to the Text Component inside the schene for rendering</summary>
        [SerializeField] private Text coasterTxt;
        [SerializeField] private Text eventsTxt;
        [SerializeField] private Text ticketsTxt;
        /// <summary>
        /// Reference to the Buttons Component inside the schene for rendering
        /// </summary>
        [SerializeField] private Button cardboardQuestion;
        /// <summary>
        /// Start throws if any of these four buttons is unassigned in the prefab.
        /// </summary>
        [SerializeField] private Button vouchersButton;
        [SerializeField] private Button settingsButton;
        [SerializeField] private Button giftCodeButton;

        public void Start()
        {
            //Check if all UI Element are given
            if (coasterTxt == null)
                throw new System.NullReferenceException(
                    "Coaster text property is empty. Please drag a text component to the " + GetType() + " prefab.");
            if (eventsTxt == null)
                throw new System.NullReferenceException(
                    "Events text property is empty. Please drag a text component to the " + GetType() + " prefab.");
            if (ticketsTxt == null)
                throw new System.NullReferenceException(
                    "Tickets text property is empty. Please drag a text component to the " + GetType() + " prefab.");

            // Missing texts throw a NullReferenceException with a setup hint, while missing
            // buttons throw a MissingFieldException. In both cases Start stops at the first
            // missing reference, so no label is localized and no button state is set.
            if (cardboardQuestion == null)
                throw new System.MissingFieldException("MainMenueController", "cardboardQuestion");

            if (vouchersButton == null)
                throw new System.MissingFieldException("MainMenueController", "vouchersButton");

            if (settingsButton == null)
                throw new System.MissingFieldException("MainMenueController", "settingsButton");

            if (giftCodeButton == null)
                throw new System.MissingFieldException("MainMenueController", "giftCodeButton");


            //Set Localizations strings for all UI Element where needed to set. 
            if (coasterTxt != null) coasterTxt.text = LocalizationSupport.GetString("main_costerType");
            if (eventsTxt != null) eventsTxt.text = LocalizationSupport.GetString("main_eventsType");
            if (ticketsTxt != null) ticketsTxt.text = LocalizationSupport.GetString("main_ticketsType");

            // disable vouchersButton, if Vouchers are turned off
            vouchersButton.interactable = VoucherSetup.Instance.VouchersAvailable;

            //Only show gift code, if we are in MonoScreenMode
            giftCodeButton.gameObject.SetActive(lanroLia_CameraManager.CurrentDeviceUSED ==
                                                lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera);
        }

        /// <summary>
        /// Runs every time the screen is activated, and on the first activation Unity calls it
        /// before Start. Re-reading VouchersAvailable here updates the button when availability
        /// changes while the menu is hidden. The Instance null check keeps this from failing when
        /// VoucherSetup does not exist yet.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            // in case UpdateCheck finished during showing this screen, update button state
            if (VoucherSetup.Instance != null)
            {
                vouchersButton.interactable = VoucherSetup.Instance.VouchersAvailable;
            }

            // check one frame later to be sure all on-start stuff is executed
            if (EvtelioGame.HasNewDataReceivedByPush)
                StartCoroutine(MenuSwitcher.Instance.ShowNewDataReceivedDialogDelayed());
        }

        //Called when the Vouches button wasclicked
        public void OnVouchesClicked()
        {
            UiSFX.Instance.Click();

            // The target view is stored before SwitchMenu is called.
            DataTransferController.Instance.setNextView(MenuSwitcher.Screen.VoucherSelection);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VoucherSelection);
        }

        /// <summary>
        /// Display the settings menue if clicked
        /// </summary>
        public void OnSettingsClicked()
        {
            UiSFX.Instance.Click();

            // Switches screens without storing a view number.
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.Settings);
        }

        /// <summary>
        /// Displays the cardboard info if clicked
        /// </summary>
        public void OnCardboardQuestionClicked()
        {
            UiSFX.Instance.Click();

            // Opens a dialog through MenuSwitcher instead of switching screens, and stores no view
            // number.
            MenuSwitcher.Instance.ShowCardboardDialog();
        }

        /// <summary>
        /// Called when the Coaster button was clicked.
        /// </summary>
        public void OnCoastersClicked()
        {
            UiSFX.Instance.Click();

            DataTransferController.Instance.setNextView(MenuSwitcher.Screen.CategorySelection);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.CategorySelection);
        }

        /// <summary>
        /// Called when the Events button was clicked
        /// </summary>
        public void OnEventsClicked()
        {
            UiSFX.Instance.Click();

            // Events go straight to video selection. Before switching, that view is stored, the
            // content index is set to -1 and the group type to 1, while the coaster and ticket
            // paths go to a selection screen.
            DataTransferController.Instance.setNextView(MenuSwitcher.Screen.VideoSelection);
            DataTransferController.Instance.setContentIDIndex(-1);

            VideoSetup.Instance.setCurrendGroupType(1);

            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VideoSelection);
        }

        /// <summary>
        /// Called when the Tickets button was clicked.
        /// </summary>
        public void OnTicketsClicked()
        {
            UiSFX.Instance.Click();

            DataTransferController.Instance.setNextView(MenuSwitcher.Screen.CoasterSelection);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.CoasterSelection);
        }

        public void OnGiftCodeClicked()
        {
            UiSFX.Instance.Click();
            // When offline, an OK popup with a transparent background shows the no-internet
            // message. Its callback does nothing, so the user stays on this menu. Only when online
            // is view 13 stored and the gift code screen opened.
            if (Evtelio.Utils.NetworkHelper.IsOffline())
            {
                MenuSwitcher.Instance.ShowOKPopupDialog( 
                    LocalizationSupport.GetString("warningHead"),
                    LocalizationSupport.GetString("internetStateDesc"),
                    () => { }, PopupDialog.BackgroundImgType.Transparent);
            }
            else
            {
                DataTransferController.Instance.setNextView(MenuSwitcher.Screen.GiftCode);
                MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.GiftCode);
            }
        }

        /// <summary>
        /// Outside Cardboard mode the back button does nothing on this screen. In Cardboard mode it
        /// activates the mono screen camera and clears PersistentCardboardMode.
        /// </summary>
        protected override void OnBackButtonInteractionDetected()
        {
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard)
            {
                lanroLia_CameraManager.Instance.activateCamera(lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera);
                VideoSetup.Instance.PersistentCardboardMode = false;
                // The flag is cleared before this line, so the log always records persistentMode
                // as false.
                Calladex.RemoteLog.Log("Information", "Changing CameraMode to " + lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera + " with persistentMode=" + VideoSetup.Instance.PersistentCardboardMode);
            }
        }
    }
}
