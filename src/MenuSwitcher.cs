/*
 * Drives the app's single UI menu: it shows one screen from the Screens array at a time, animates
 * the change between two screens and keeps a back stack so back and escape input return to earlier
 * screens. Public SwitchMenu and SwitchViewBack calls end in SwitchMenuAction, which either runs
 * the TransitionTo coroutine for UI screens or hands over to the 360° video sphere for the video
 * player. The inTransition flag is shared by these paths and drops new switch requests until the
 * incoming screen's fade-in has finished. The same component opens popup, cardboard and QR-code
 * dialogs, dimming the current screen behind them. It also switches cameras and input modules when
 * entering or leaving video.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using Evtelio;
using Evtelio.UI;
using Evtelio.Utils;

using Calladex;

/// <summary>
/// Unity component kept as a static instance; Start needs its serialized references and a
/// VRInputModule on the EventSystem object, and navigation only works once initMenu has run.
/// </summary>
public class MenuSwitcher : MonoBehaviour
{
    #region Singleton

    /// <summary>
    /// First instance that reaches Awake; read through Instance.
    /// </summary>
    static MenuSwitcher instance;

    #endregion

    #region Screen Objects

    /// <summary>
    ///  Menu Screens
    /// 
    ///    0 = FreeToUSE
    ///    1 = Video Selection
    ///    2 = Video Detail
    ///    3 = Main Menu
    ///    4 = Category Selection
    ///    5 = Coaster Selection
    ///    6 = Settings
    ///    7 = Imprint
    ///    8 = QR Code
    ///    9 = Gift Voucher Detail
    ///   10 = Gift Voucher Selection
    ///   11 = Ticket Selection
    ///   12 = Ticket Detail
    ///   13 = Gift Card Code
    ///   
    /// </summary>
    [SerializeField]
    GameObject[] Screens;
    #endregion
    /// <summary>
    /// Root of the menu UI; hidden while a video plays and shown again on return, either at once or
    /// after the cardboard camera change event.
    /// </summary>
    [SerializeField]
    GameObject UIParent;
    [SerializeField]
    GameObject UiCamera;
    [SerializeField]
    GameObject CardboardCamera;

    /// <summary>
    /// Standard pointer and touch input, turned on or off depending on camera type whenever video
    /// is entered or left.
    /// </summary>
    [SerializeField]
    StandaloneInputModule inputModule;
    [SerializeField]
    lanroLia_VideoControllManager videoControllManager;
    [SerializeField]
    lanroLia_CameraManager cameraManager;
    [SerializeField]
    lanroLia_VRClickManager vrClickManager;

    /// <summary>
    /// Dome the video is shown on; its texture goes back to defaultTexture at start and each time
    /// video is left.
    /// </summary>
    [SerializeField]
    Renderer videoDomeRenderer;
    [SerializeField]
    Texture defaultTexture;
    [SerializeField]
    lanroLia_PanelControlLite VRUIControl;
    [SerializeField]
    private LanguageSelector langSelector;

    //This Variable stores the actual screen ID
    //Changing it will have NO effect on the shown screen
    public Screen CurrentScreen { get; private set; }

    // Navagation Stack to push screens onto
    private Stack<Screen> navigationStack = new Stack<Screen>();
    /// <summary>
    /// Exposes the live stack itself, so callers can push or clear entries that SwitchViewBack will
    /// later pop.
    /// </summary>
    public Stack<Screen> NavigationStack { get { return navigationStack; } }

    [SerializeField]
    private DataTransferController transCont;
    [SerializeField]
    private PopupDialog PopupDialog;
    [SerializeField]
    public AppReviewFunction AppReview;
    [SerializeField]
    private CardboardQuestion CardboardQuestionDialog;
    [SerializeField]
    private QRCodeFullsize QRCodeFullscreenDialog;
    [SerializeField]
    private DataReloadingController DataReloader;

    [SerializeField]
    public ScreenRotationToggle screenRotationToggle;

    /// <summary>
    /// True from the start of TransitionTo until the incoming screen's fade-in finishes; while set,
    /// every switch request returns early.
    /// </summary>
    bool inTransition = false;
    /// <summary>
    /// Callback for the switch in progress, run once after TransitionTo applies the new screen and
    /// then cleared.
    /// </summary>
    private System.Action actionWhenDone = null;

    /// <summary>
    /// Taken from the EventSystem object in Start; ReactivateVrInputDelayed turns it off and back
    /// on.
    /// </summary>
    private VRInputModule vrInputModule;

    #region Accessing Singleton Instace
    /// <summary>
    /// Gives CurrentScreen its starting value until initMenu picks the first screen that is
    /// actually shown.
    /// </summary>
    private MenuSwitcher() { CurrentScreen = Screen.FreeToUse; }
    public static MenuSwitcher Instance { get { return instance; } }
    #endregion


    #region Unity Functions

    // Invoked before any Start functions, is independent 
    // of wether the script is enabled or not.
    void Awake()
    {
        // A second copy removes only this component, not its GameObject, so the first instance
        // stays the one all callers reach.
        if (instance != null)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// Checks references before any screen is touched; a missing DataTransferController or
    /// VRInputModule throws here and the menu is never set up.
    /// </summary>
    void Start()
    {
        //Check pre-setted scripts
        if (transCont == null)
        {
            throw new System.NullReferenceException("No DataTransferController set. Please drag the Compontent into the prefab.");
        }

        // Needs EventSystem.current to exist when Start runs.
        vrInputModule = EventSystem.current.GetComponent<VRInputModule>();
        if(vrInputModule == null)
        {
            throw new MissingComponentException("No VRInputModule on EventSystem GameObject found!");
        }
        
        //Deactive template dialogs in UI
        if (PopupDialog != null)
        {
            // The dialogs start hidden; their Show coroutines turn them on again when needed.
            PopupDialog.gameObject.SetActive(false);
        }
        if (CardboardQuestionDialog != null)
        {
            CardboardQuestionDialog.gameObject.SetActive(false);
        }
        if (DataReloader != null)
        {
            DataReloader.gameObject.SetActive(false);
        }

        //Initialize menu structure
        initMenu();

        //Set default Video Dome Image
        videoDomeRenderer.material.mainTexture = defaultTexture;
    }

    /// <summary>
    /// Picks the first screen: MainMenue when a language is already stored, otherwise FreeToUse.
    /// </summary>
    void initMenu()
    {
        //Hide all screens
        for (int i = 0; i < Screens.Length; i++)
        {
            // Every screen starts inactive, so exactly one is active after this method, for
            // example only index 3 when the language was set.
            Screens[i].SetActive(false);

            //Set all buttons in the screens transparent
            Button[] buttonsOnScreen = Screens[i].GetComponentsInChildren<Button>();
            foreach (Button b in buttonsOnScreen)
            {
                // Color is a struct, so it is copied, changed and assigned back; setting
                // b.image.color.a directly would not compile.
                Color untouchedImage = b.image.color;
                untouchedImage.a = 0f;
                b.image.color = untouchedImage;
            }
        }

        // Only the main menu's buttons get their alpha back to 1 here; buttons on the other
        // screens keep alpha 0.
        if (langSelector.LanguageWasSet)
        {
            //show MainMenu
            Screens[(int)Screen.MainMenue].SetActive(true);
            CurrentScreen = Screen.MainMenue;

            Button[] buttonsOnScreen = Screens[(int)Screen.MainMenue].GetComponentsInChildren<Button>();
            foreach (Button b in buttonsOnScreen)
            {
                Color untouchedImage = b.image.color;
                untouchedImage.a = 1f;
                b.image.color = untouchedImage;
            }
        }
        else
        {
            //show FreeToUseScreen
            Screens[(int)Screen.FreeToUse].SetActive(true);
            CurrentScreen = Screen.FreeToUse;
        }
    }

    #endregion

    #region Menu Navigation

    //This public functions switches the screen manually and adds the state we are HEADING TO the navigationStack
    //Use this when navigation to the next screen works through the "forward" arrow button
    public void SwitchMenu(int screenID)
    {
        // The int is cast to Screen by its numeric value, so 4 opens CategorySelection and -1
        // opens the video player.
        SwitchMenu((Screen)screenID, null);
    }
    public void SwitchMenu(Screen screen, System.Action doneAction = null)
    {
        // Requests that arrive during an animation are dropped, and the current screen is not
        // pushed for them.
        if (inTransition) return;
        // The video player is never pushed, so going back from it returns to the screen that
        // opened it. For example MainMenue → VideoSelection → VideoDetail → VideoPlayer leaves
        // [VideoDetail, VideoSelection, MainMenue] on the stack, and the next back goes to
        // VideoDetail.
        if(CurrentScreen != Screen.VideoPlayer) navigationStack.Push(CurrentScreen);
        SwitchMenuAction(screen, doneAction);
    }

    //This is how navigating back works
    public void SwitchViewBack()
    {
        // Back with no callback; SwitchViewBack(doneAction) does the work.
        SwitchViewBack(null);
    }

    //This is how navigating back works
    public void SwitchViewBack(System.Action doneAction)
    {
        // Checked before Pop, so a dropped back request leaves the stack unchanged.
        if (inTransition) return;
        Screen nextScreen = Screen.MainMenue;
        // Stack.Pop throws InvalidOperationException on an empty stack; that is caught and the
        // target stays MainMenue, so back with no history always lands on the main menu.
        try
        {
            nextScreen = navigationStack.Pop();
        }catch { }
        // The target screen is stored on the DataTransferController before the switch starts.
        DataTransferController.Instance.nextView = nextScreen;
        SwitchMenuAction(nextScreen, doneAction);
    }

    //This does REAL switching
    private void SwitchMenuAction(Screen newScreen, System.Action doneAction = null)
    {
        // Also guards against calls that bypass the public methods, so actionWhenDone is not
        // overwritten during a running transition.
        if (inTransition) return;
        actionWhenDone = doneAction;

        //Animate transition between screens
        if (newScreen != Screen.VideoPlayer)
        {
            // The coroutine sets inTransition, so a second call in the same frame is already
            // blocked.
            StartCoroutine(TransitionTo(newScreen));
        }
        else
        {
            //skip animation - video player is handled differently
            CurrentScreen = Screen.VideoPlayer;
            // Entering video skips the animation; CurrentScreen is set at once and no screen is
            // disabled, so the menu screen stays active under the hidden UIParent.
            UiSFX.Instance.StopLoop();
            VideoSphereSwitch();
            
            //Analytics send playing video
            if (EvtelioGame.Instance != null && EvtelioGame.Instance.Analytics != null)
            {
                // Analytics is sent only when both the game instance and its Analytics object
                // exist.
                EvtelioGame.Instance.Analytics.LogScreen(new AppViewHitBuilder()
                    .SetScreenName("VideoPlayer"));
            }
        }

        //Keep the display awake
        UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Works out the animation for a given pair of old and new screens, waits for it, then disables
    /// the old screen, updates CurrentScreen and runs the done callback. newScreen is never
    /// VideoPlayer here, because SwitchMenuAction handles that case itself.
    /// </summary>
    private IEnumerator TransitionTo(Screen newScreen)
    {
        // Cleared again only by the incoming screen's HandleScreenSwitchCoroutine or by the
        // VideoPlayer branch below; the WaitUntil further down depends on it.
        inTransition = true;

        //prepare videosphere before video player transition
        if(CurrentScreen == Screen.VideoPlayer)
        {
            // Leaving video: restores cameras, input and the dome texture, and shows the UI again
            // before the screen fades in.
            VideoSphereSwitch(true);
            UiSFX.Instance.StartLoop();
        }

        //differentiate the relevant cases here
        if (newScreen == Screen.VideoDetail && CurrentScreen == Screen.VideoSelection)
        {
            //show my detail screen
            VideoContentPreview preview = Screens[(int)newScreen].GetComponentInChildren<VideoContentPreview>();
            if (preview != null)
            {
                // The preview is subscribed to the video end and error events only when coming
                // from VideoSelection; the matching unsubscribe happens on the way back.
                VideoSetup.Instance.OnEndHandler += preview.OnVideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler += preview.OnVideoError;
            }
            AnimateViewIN(newScreen, false);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.VideoSelection && CurrentScreen == Screen.VideoDetail)
        {
            //navigating back to my pager screen
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);

            // Looked up on the screen being left, so the handlers added when it was entered are
            // removed.
            VideoContentPreview preview = Screens[(int)CurrentScreen].GetComponentInChildren<VideoContentPreview>();
            if (preview != null)
            {
                VideoSetup.Instance.OnEndHandler -= preview.OnVideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler -= preview.OnVideoError;
            }
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen == Screen.VideoSelection && CurrentScreen == Screen.MainMenue)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            // Coming from the main menu passes page index 0; returning from a detail screen uses
            // the overload without an index.
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true);
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen == Screen.CategorySelection && CurrentScreen == Screen.MainMenue)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true);
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen == Screen.VoucherSelection && CurrentScreen == Screen.MainMenue)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, false);
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen == Screen.VideoSelection && CurrentScreen == Screen.CategorySelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true);
            AnimateViewIN(newScreen, true);
            // Here both screens use reassign=true, unlike the main-menu cases, where the outgoing
            // menu is faded without ReAssignChildren.
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.CategorySelection && CurrentScreen == Screen.VideoSelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.CoasterSelection && CurrentScreen == Screen.MainMenue)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen == Screen.TicketSelection && CurrentScreen == Screen.CoasterSelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true);
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.CoasterSelection && CurrentScreen == Screen.TicketSelection)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);
            AnimateViewIN(newScreen, false);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.TicketDetail && CurrentScreen == Screen.TicketSelection)
        {
            // Same event wiring as the video preview, but using TicketContentPreview's own
            // handlers.
            TicketContentPreview preview = Screens[(int)newScreen].GetComponentInChildren<TicketContentPreview>();
            if (preview != null)
            {
                VideoSetup.Instance.OnEndHandler += preview.VideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler += preview.VideoError;
            }
            // show my detail screen
            AnimateViewIN(newScreen, false);
            AnimateViewOUT(CurrentScreen, true);
        }
        else if (newScreen == Screen.TicketSelection && CurrentScreen == Screen.TicketDetail)
        {
            //navigating back to my pager screen
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);

            // Removes the handlers added when TicketDetail was entered from TicketSelection.
            TicketContentPreview preview = Screens[(int)CurrentScreen].GetComponentInChildren<TicketContentPreview>();
            if (preview != null)
            {
                VideoSetup.Instance.OnEndHandler -= preview.VideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler -= preview.VideoError;
            }
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen == Screen.VoucherSelection && CurrentScreen == Screen.VoucherDetail)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();
            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(true);
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen == Screen.VoucherSelection && CurrentScreen == Screen.TicketDetail)
        {
            Screens[(int)newScreen].GetComponent<VideoPager>().loadData();

            Screens[(int)newScreen].GetComponent<VideoPager>().ShowPageImmediate(0, true);
            // Leaving TicketDetail for the vouchers also unsubscribes its preview, so handlers do
            // not build up across visits.
            TicketContentPreview preview = Screens[(int)CurrentScreen].GetComponentInChildren<TicketContentPreview>();
            if (preview != null)
            {
                VideoSetup.Instance.OnEndHandler -= preview.VideoEnded;
                VideoSetup.Instance.OnVideoErrorHandler -= preview.VideoError;
            }
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, false);
        }
        else if (newScreen != Screen.VideoPlayer && CurrentScreen != Screen.VideoPlayer)
        {
            // Fallback for any other pair of UI screens: both sides animate with reassign=true,
            // and the pair is logged.
            AnimateViewIN(newScreen, true);
            AnimateViewOUT(CurrentScreen, true);
            Debug.Log("Unhandled transition found: new=" + Enum.GetName(typeof(Screen), newScreen) + "  cur=" + Enum.GetName(typeof(Screen), CurrentScreen));
        }
        else
        {
            // Reached only when CurrentScreen is VideoPlayer; the target is shown without
            // animation and the flag is cleared right away.
            Screens[(int)newScreen].SetActive(true);
            inTransition = false;
        }

        //wait as long as screen switch is not done yet
        yield return new WaitUntil(() => !inTransition);
        // Waits for the incoming fade-in; the outgoing screen was faded to alpha 0 but is still
        // active until here. The video player has no entry in Screens, so it is never disabled,
        // and returning to the same screen leaves it on.
        if (CurrentScreen != Screen.VideoPlayer && newScreen != CurrentScreen)
        {
            //Disable old screen
            Screens[(int)CurrentScreen].SetActive(false);
        }

        //Apply new screen
        CurrentScreen = newScreen;
        // The field is read, not the coroutine's argument; SwitchMenuAction set it just before
        // starting this coroutine.
        if (actionWhenDone != null)
        {
            actionWhenDone();
            actionWhenDone = null;
        }
    }

    // switch back from or to VideoPlayer component
    void VideoSphereSwitch(bool switchBack = false)
    {
        // switchBack=false means entering video, true means leaving it.
        spehereActivation(switchBack);

        Debug.Log(VideoSetup.Instance.GetUseCardboard() + " : " + VideoSetup.Instance.PersistentCardboardMode);

        // Without a cardboard mode change (no cardboard use, persistent cardboard, Daydream or no
        // device), the UI is hidden or shown at once. Otherwise the change happens when the camera
        // manager reports the cardboard switch.
        if (!VideoSetup.Instance.GetUseCardboard() || VideoSetup.Instance.PersistentCardboardMode || lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream || lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.None)
        {
            UIParent.SetActive(switchBack);
        }
        else
        {
            // Subscribed on each cardboard switch; OnCardboardFinished removes itself only once
            // cardboard is deactivated.
            cameraManager.OnCardboardChange += OnCardboardFinished;
        }
    }

    /// <summary>
    /// Shows the UI when cardboard turns off and hides it when it turns on. Once the deactivation
    /// arrives, the handler removes itself, so one subscription covers both directions.
    /// </summary>
    void OnCardboardFinished(object o, lanroLia_CameraManager.CardboardChangeEventArgs args)
    {
        if (!VideoSetup.Instance.GetUseCardboard() || VideoSetup.Instance.PersistentCardboardMode)
            return;

        UIParent.SetActive(!args.Activated);

        if (!args.Activated)
        {
            cameraManager.OnCardboardChange -= OnCardboardFinished;
        }

    }

    /// <summary>
    /// Switches cameras, input modules and video controls between menu mode and video mode, based
    /// on lanroLia_CameraManager.CurrentDeviceUSED and the cardboard settings.
    /// </summary>
    private void spehereActivation(bool switchBack)
    {
        //hide VR UI message everytime
        if (VRUIControl != null && VRUIControl.gameObject.activeInHierarchy)
            VRUIControl.fadeOutInstant();

        //stop the video that is currently played
        videoControllManager.currentMoviePlayer.menuSwitch(switchBack);

        // Leaving video: cardboard that is not persistent goes back to the mono screen camera;
        // every other device keeps its camera.
        if (switchBack)
        {
            //hide video controls
            videoControllManager.closeAllVideoControls();
            // Only in this case is the standard input module turned on unconditionally.
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard && !VideoSetup.Instance.PersistentCardboardMode)
            {
                // switch VR Camera on
                inputModule.enabled = true;
                // Passes false, false to activateCamera, while the cardboard dialog passes true,
                // false.
                cameraManager.activateCamera(lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera, false, false);
            }
            else
            {
                // Check for Oculus on Desktop
                inputModule.enabled = Debug.isDebugBuild && !(lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus);
                // prepare rotation toggle - doesn't do harm on non-hand held (desktop)
                if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
                    screenRotationToggle.OpenRotation();
            }
            // Deactivate Videosphere texture
            videoDomeRenderer.material.mainTexture = defaultTexture;
        }
        else
        {
            // switch cameras for HandheldVR - only on Mobile
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera && VideoSetup.Instance.GetUseCardboard())
            {
                // Handheld devices that use cardboard change to the cardboard camera on entering
                // video.
                cameraManager.activateCamera(lanroLia_CameraManager.SupportedCameraTypes.Cardboard, false, false);
            }

            // VR video controls are used on None, Daydream, or Cardboard/MonoScreen while
            // cardboard is in use. Example: MonoScreenCamera with GetUseCardboard() false goes to
            // the 2D branch below.
            if
                (
                lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.None ||
                lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream ||
                (
                (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard || lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera) && VideoSetup.Instance.GetUseCardboard()
                )
                )
            {
                //enable VR Input System only on Daydream/Cardboard
                vrClickManager.fadeOutCrosshairInstant();
                // In VR video mode, pointer input stays on only in debug builds that are not on
                // Oculus.
                inputModule.enabled = Debug.isDebugBuild && !(lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Oculus);
                videoControllManager.useVRVideoControl(true);
                Debug.Log("3D UI enabled");
            }
            else
            {
                //deactivate VR Input System on Mono Screen and Desktop
                vrClickManager.fadeOutCrosshairInstant();
                // The 2D path always uses the standard input module and locks screen rotation for
                // the video.
                inputModule.enabled = true;
                videoControllManager.useVRVideoControl(false);
                Debug.Log("2D UI enabled");
                //stop rotation lock system
                screenRotationToggle.LockRotation();
            }
            
            //ask for asset trash collection - is not done when we start video
            Invoke ("UnloadUnusedAssets", 4f);
        }
    }

    /// <summary>
    /// Started by name through Invoke four seconds after entering video, so renaming this method
    /// breaks that call without a compile error.
    /// </summary>
    private void UnloadUnusedAssets()
    {
        //Clean unused assets
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Reloads the scene at build index 0; the instance field and navigation stack are set up again
    /// by the new scene's Awake and Start.
    /// </summary>
    public void SoftRestart()
    {
        // Trigger app restart
        SceneManager.LoadScene(0);
    }
    #endregion

    #region VR Controlls
    /// <summary>
    /// Escape counts on any device except None; the Daydream app button counts only on Daydream.
    /// Both go to OnBackOrEscape.
    /// </summary>
    private void Update()
    {
        //controll global behaviour on mobile
        if ((Input.GetKeyDown(KeyCode.Escape) && lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.None) ||
            (GvrController.AppButtonUp && lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Daydream))
        {
            //Handle Escape
            OnBackOrEscape();
        }
    }

    /// <summary>
    /// Waits 0.3 seconds before asking, as a coroutine the caller must start.
    /// </summary>
    public IEnumerator ShowNewDataReceivedDialogDelayed()
    {
        yield return new WaitForSeconds(0.3f);
        ShowNewDataReceivedDialog();
    }

    private void ShowNewDataReceivedDialog()
    {
        RemoteLog.Log("Information", "New Data received - show according dialog!");
        // Marks the flag handled before the question is shown, so declining still counts as
        // handled.
        EvtelioGame.NewDataReceivedFlagHandled();
        ShowYesNoPopupDialog(LocalizationSupport.GetString("updateContentPushHead"), LocalizationSupport.GetString("updateContentPushDesc"), () =>
        {
            EvtelioGame.Instance.ServiceProxy.ReloadAllDataBlocksFromBackend();
            // The handler is registered before StartPreloading; it shows the UI again and hides
            // the reloader once reloading ends.
            DataReloader.ReloadingFinished += (sender, args) =>
            {
                UIParent.gameObject.SetActive(true);
                DataReloader.gameObject.SetActive(false);
            };
            // The menu is hidden while the reloader screen is shown.
            UIParent.gameObject.SetActive(false);
            DataReloader.gameObject.SetActive(true);
            DataReloader.StartPreloading();
        },
        () =>
        {
        });
    }

    // use this from incertain contexts like from OnTrigger's
    public void OnBackOrEscape()
    {
        // Handles the first matching case in this order: video player, popup, cardboard dialog, QR
        // dialog, then the current screen's own ViewController.
        RemoteLog.Log("Information", "Backbutton|Escape key pressed!");
        if (CurrentScreen == Screen.VideoPlayer)
        {
            VideoSetup.Instance.CancelVideo();
        }
        else if (PopupDialog.IsOpen)
        {
            PopupDialog.OnVRBackButtonInteractionDetected();
        }
        else if (CardboardQuestionDialog.IsOpen)
        {
            CardboardQuestionDialog.OnVRBackButtonInteractionDetected();
        }
        else if (QRCodeFullscreenDialog.IsOpen)
        {
            QRCodeFullscreenDialog.OnVRBackButtonInteractionDetected();
        }
        else
        {
            GameObject curScreen = Screens[(int)CurrentScreen];
            // Every screen reached here needs a ViewController component, or GetComponent returns
            // null and the call throws.
            curScreen.GetComponent<ViewController>().OnVRBackButtonInteractionDetected();
        }
    }

    #endregion

    #region Dialog Shower
    /// <summary>
    /// Does nothing if no cardboard dialog is assigned; closing the dialog fades the current screen
    /// back in over 0.5 seconds, or 0.01 when not animated.
    /// </summary>
    public void ShowCardboardDialog(Action<bool> responseAction = null)
    {
        if (CardboardQuestionDialog != null)
        {
            CardboardQuestionDialog.HideStartedCallback = (animated) =>
            {
                AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
            };
            StartCoroutine(OnPresentCardboardDialog(CardboardQuestionDialog, responseAction));
        }
    }
    /// <summary>
    /// Activates the dialog, waits a frame before Show, then dims the screen behind it to alpha
    /// 0.25.
    /// </summary>
    private IEnumerator OnPresentCardboardDialog(CardboardQuestion dialog, Action<bool> responseAction)
    {
        dialog.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        dialog.Show(true, (result) =>
        {
            // A negative answer returns without calling responseAction.
            if (!result) return;

            bool isHandheldDevice = (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera);
            // Toggles the view: a handheld mono screen goes to Cardboard, any other camera goes to
            // MonoScreenCamera.
            lanroLia_CameraManager.SupportedCameraTypes targetCamera = isHandheldDevice ? lanroLia_CameraManager.SupportedCameraTypes.Cardboard : lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera;
            lanroLia_CameraManager.Instance.activateCamera(targetCamera, true, false);

            // VR input is off for two seconds and is turned on again only if the camera is
            // Cardboard by then.
            ReactivateVrInputDelayed(2f);

            // Persistent mode is on only after moving to cardboard, which later makes
            // VideoSphereSwitch keep the UI and camera as they are.
            VideoSetup.Instance.PersistentCardboardMode = (targetCamera == lanroLia_CameraManager.SupportedCameraTypes.Cardboard);
            RemoteLog.Log("Information", "Changing CameraMode to " + targetCamera + " with persistentMode=" + VideoSetup.Instance.PersistentCardboardMode);

            if (responseAction != null) responseAction.Invoke(result);
        });
        AnimateViewFADEOUTONDIALOG(0.5f);
    }

    /// <summary>
    /// pos is not used; only the texture is passed to the dialog.
    /// </summary>
    public void ShowQRCodeFullscreenDialog(Texture2D content, Vector3 pos)
    {
        if (QRCodeFullscreenDialog != null)
        {
            QRCodeFullscreenDialog.Content = content;
            QRCodeFullscreenDialog.HideStartedCallback = (animated) =>
            {
                AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
            };
            StartCoroutine(OnPresentQRCodeDialog(QRCodeFullscreenDialog));
        }
    }
    private IEnumerator OnPresentQRCodeDialog(QRCodeFullsize dialog)
    {
        dialog.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        dialog.Show(true, () => { });
        AnimateViewFADEOUTONDIALOG(0.5f);
    }

    /// <summary>
    /// One-button popup labeled with the localized ok_Btn text; callback runs on press.
    /// </summary>
    public void ShowOKPopupDialog(string headline, string description, Action callback, PopupDialog.BackgroundImgType bgType = PopupDialog.BackgroundImgType.Transparent)
    {
        ShowPopupDialog1B(headline, description, LocalizationSupport.GetString("ok_Btn"), callback, bgType);
    }

    public void ShowClosePopupDialog(string headline, string description, Action callback, PopupDialog.BackgroundImgType bgType = PopupDialog.BackgroundImgType.Transparent)
    {
        ShowPopupDialog1B(headline, description, LocalizationSupport.GetString("close_Btn"), callback, bgType);
    }

    public void ShowYesNoPopupDialog(string headline, string description, Action confirmAction, Action declineAction)
    {
        ShowPopupDialog2B(headline, description, LocalizationSupport.GetString("yes_Btn"), LocalizationSupport.GetString("no_Btn"), confirmAction, declineAction);
    }

    /// <summary>
    /// Only one popup can be open; a second request throws InvalidOperationException instead of
    /// queuing.
    /// </summary>
    public void ShowPopupDialog1B(string headline, string description, string buttonText, Action callback, PopupDialog.BackgroundImgType bgType, bool autoClose = false)
    {
        if (PopupDialog.IsOpen)
            throw new InvalidOperationException("Popup already opened!");

        PopupDialog.SetBackgroundImage(bgType);
        PopupDialog.SetText(headline, description);
        PopupDialog.AutoClose = autoClose;
        PopupDialog.SetButtons(new[] { buttonText });
        PopupDialog.HideStartedCallback = (animated) =>
        {
            AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
        };
        // The single button has index 0, and any index runs callback.
        PopupDialog.SetCallback((index) =>
        {
            if (callback != null) callback();
        });

        StartCoroutine(OnPresentPopupDialog(PopupDialog));
    }

    /// <summary>
    /// Same activate, wait a frame, show and dim order as the other dialogs, so the dialog's layout
    /// exists before Show.
    /// </summary>
    private IEnumerator OnPresentPopupDialog(PopupDialog dialog)
    {
        dialog.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        dialog.Show(true);
        AnimateViewFADEOUTONDIALOG(0.5f);
    }

    /// <summary>
    /// Two-button popup; the background image is not set here.
    /// </summary>
    public void ShowPopupDialog2B(string headline, string description, string buttonText1, string buttonText2, Action buttonAction1, Action buttonAction2, bool autoClose = false)
    {
        if (PopupDialog.IsOpen)
            throw new InvalidOperationException("Popup already opened!");

        PopupDialog.SetText(headline, description);
        PopupDialog.AutoClose = autoClose;
        PopupDialog.SetButtons(new[] { buttonText1, buttonText2 });
        PopupDialog.HideStartedCallback = (animated) =>
        {
            AnimateViewFADEBACKINONDIALOG(animated ? 0.5f : 0.01f);
        };
        PopupDialog.SetCallback((index) =>
        {
            // Index 0 runs the first action and 1 the second; other indices do nothing.
            switch (index)
            {
                case 0: if (buttonAction1 != null) buttonAction1(); break;
                case 1: if (buttonAction2 != null) buttonAction2(); break;
            }

        });

        StartCoroutine(OnPresentPopupDialog(PopupDialog));
    }
    #endregion

    /// <summary>
    /// Returns if Start has not found the module yet. Otherwise it is turned off now, and the
    /// callback handed to Timer.Start with the delay turns it back on only when the current device
    /// is Cardboard.
    /// </summary>
    public void ReactivateVrInputDelayed(float delay)
    {
        if (vrInputModule == null)
        {
            return;
        }

        vrInputModule.enabled = false;
        StartCoroutine(Timer.Start(delay, () =>
        {
            if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.Cardboard)
            {
                vrInputModule.enabled = true;
            }
        }));
    }

    #region screen switch animations
    /// <summary>
    /// Values 0 to 13 index into the Screens array and must keep the same order as it; VideoPlayer
    /// is -1, has no entry and must not be used as an index.
    /// </summary>
    public enum Screen { FreeToUse, VideoSelection, VideoDetail, MainMenue, CategorySelection, CoasterSelection, Settings, Impressum, QRCode, VoucherDetail, VoucherSelection, TicketSelection, TicketDetail, GiftCode, VideoPlayer = -1 }

    /// <summary>
    /// Fades the screen from alpha 0 to 1 over 0.25 seconds at its current position; the scale goes
    /// from startScaleFactor to 1, and every caller here uses 1. Screens without a UiGroupAnimator
    /// are just activated.
    /// </summary>
    private void AnimateViewIN(Screen screen, bool reassign = false, float startScaleFactor = 1f)
    {
        Debug.Log("Screen IN navigation " + Enum.GetName(typeof(Screen), screen));
        UiGroupAnimator uiAnim = Screens[(int)screen].GetComponentInChildren<UiGroupAnimator>();
        if (uiAnim != null)
        {
            UiGroupAnimator.AnimationInfomation info = new UiGroupAnimator.AnimationInfomation
            {
                UseLocalPosition = false,
                StartPosition = uiAnim.transform.position,
                GoalPosition = uiAnim.transform.position,
                StartScale = new Vector3(startScaleFactor, startScaleFactor, startScaleFactor),
                GoalScale = Vector3.one,
                StartAlpha = 0f,
                GoalAlpha = 1f,
                Seconds = 0.25f, //must be about the same as UiNavigator's
                Delay = 0f
            };
            // raiseTransitionFlag is true only for the incoming screen, so its fade-in ends the
            // transition.
            StartCoroutine(HandleScreenSwitchCoroutine(Screens[(int)screen], uiAnim, info, reassign, true));
        }
        else
        {
            Screens[(int)screen].SetActive(true);
        }
    }

    /// <summary>
    /// Fades the screen from alpha 1 to 0 over 0.25 seconds; it stays active until TransitionTo
    /// disables it after the wait.
    /// </summary>
    private void AnimateViewOUT(Screen screen, bool reassign = false, float endScaleFactor = 1f)
    {
        Debug.Log("Screen OUT navigation " + Enum.GetName(typeof(Screen), screen));
        UiGroupAnimator uiAnim = Screens[(int)screen].GetComponentInChildren<UiGroupAnimator>();
        if (uiAnim != null)
        {
            UiGroupAnimator.AnimationInfomation info = new UiGroupAnimator.AnimationInfomation
            {
                UseLocalPosition = false,
                StartPosition = uiAnim.transform.position,
                GoalPosition = uiAnim.transform.position,
                StartScale = Vector3.one,
                GoalScale = new Vector3(endScaleFactor, endScaleFactor, endScaleFactor),
                StartAlpha = 1f,
                GoalAlpha = 0f,
                Seconds = 0.25f, //must be about the same as UiNavigator's
                Delay = 0f
            };
            StartCoroutine(HandleScreenSwitchCoroutine(Screens[(int)screen], uiAnim, info, reassign, false));
        }
        else
        {
            // Without an animator, the outgoing screen turns off right away.
            Screens[(int)screen].SetActive(false);
        }
    }

    /// <summary>
    /// Dims the current screen to alpha 0.25 behind a dialog; nothing happens if it has no
    /// UiGroupAnimator.
    /// </summary>
    private void AnimateViewFADEOUTONDIALOG(float duration = 0.5f)
    {
        UiGroupAnimator uiAnim = Screens[(int)CurrentScreen].GetComponentInChildren<UiGroupAnimator>();
        if (uiAnim != null)
        {
            UiGroupAnimator.AnimationInfomation info = new UiGroupAnimator.AnimationInfomation
            {
                UseLocalPosition = false,
                StartPosition = uiAnim.transform.position,
                GoalPosition = uiAnim.transform.position,
                StartScale = Vector3.one,
                GoalScale = Vector3.one,
                StartAlpha = 1f,
                GoalAlpha = 0.25f,
                Seconds = duration,
                Delay = 0f
            };
            StartCoroutine(uiAnim.AnimateAsync(info, 0f));
        }
    }

    /// <summary>
    /// Reverses the dialog dimming from alpha 0.25 back to 1; called from each dialog's
    /// HideStartedCallback.
    /// </summary>
    private void AnimateViewFADEBACKINONDIALOG(float duration = 0.5f)
    {
        UiGroupAnimator uiAnim = Screens[(int)CurrentScreen].GetComponentInChildren<UiGroupAnimator>();
        if (uiAnim != null)
        {
            UiGroupAnimator.AnimationInfomation info = new UiGroupAnimator.AnimationInfomation
            {
                UseLocalPosition = false,
                StartPosition = uiAnim.transform.position,
                GoalPosition = uiAnim.transform.position,
                StartScale = Vector3.one,
                GoalScale = Vector3.one,
                StartAlpha = 0.25f,
                GoalAlpha = 1f,
                Seconds = duration,
                Delay = 0f
            };
            StartCoroutine(uiAnim.AnimateAsync(info, 0f));
        }
    }

    /// <summary>
    /// Sets up the animator, shows the screen and runs the animation to its end. For an incoming
    /// screen it then clears inTransition.
    /// </summary>
    private IEnumerator HandleScreenSwitchCoroutine(GameObject screen, UiGroupAnimator animator, UiGroupAnimator.AnimationInfomation animInfo, bool reassignChildren, bool raiseTransitionFlag)
    {
        // must occur *before* the use of AnimateManual
        if (reassignChildren)
            animator.ReAssignChildren();

        // setups the animaton for the groups at once; use for navigation - slide-in
        animator.AnimateManual(animInfo, 0f);

        // make the screen visible after alpha states are set
        screen.SetActive(true);

        // should only the delayed animations of the initial pass
        yield return new WaitForEndOfFrame();

        // synchronous animation for the groups - use for navigation - slide-in
        yield return animator.AnimateAsync(animInfo, 0f);

        // Only the incoming side clears the flag, so TransitionTo's WaitUntil ends when the new
        // screen is fully shown.
        if (raiseTransitionFlag) inTransition = false;
    }
    #endregion
}
