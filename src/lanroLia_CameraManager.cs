using UnityEngine;
using UnityEngine.VR;
using System.Collections;

/**
 * This Class switches the Prefab between different HMD Devices and Modes
 */
public class lanroLia_CameraManager : MonoBehaviour
{
    // The different Camera Types
    public enum SupportedCameraTypes
    {
        /// <summary>
        /// The numeric values are fixed, so reordering or renumbering members changes what saved
        /// scenes and the inspector select.
        /// </summary>
        Oculus = 0,
        Cardboard = 1,
        MonoScreenCamera = 2,
        Daydream = 3,
        None = 4,
        OculusDevice = 5
    }

    //Child Objects with the camera
    [SerializeField]
    public GameObject ovrCamera;
    [SerializeField]
    public Transform ovrCenterParent;
    [SerializeField]
    public GameObject cardboard;
    [SerializeField]
    public Transform cardboardCenterParent;
    [SerializeField]
    public GameObject daydreamCamera;
    [SerializeField]
    public Transform daydreamControllerParent;
    [SerializeField]
    public GameObject monoCamera;
    [SerializeField]
    public Transform ccCenter;
    // This screen rotation toggle helps when using cardboard
    [SerializeField]
    public ScreenRotationToggle screenRotationToggle;

    // The Canvas component of the 2DMenu / Crosshair. Needed for switching from Mono to VR
    [System.NonSerialized]
    private Canvas menuCanvas;
    // The InputModule is also needed to switch
    [System.NonSerialized]
    private UnityEngine.EventSystems.StandaloneInputModule inputModule;
    [SerializeField]
    private GameObject menueSetup;
    // The device we are currently using
    [SerializeField]
    private SupportedCameraTypes currentDeviceUSED = SupportedCameraTypes.Cardboard;
    // The singelton instance
    private static lanroLia_CameraManager instance;
    // A camera emulatore needed for cardoard 1.0
    [SerializeField]
    private GvrEditorEmulator cameraEmulator;

    // Event will be raised when a cardboard type get activated / deactivated
    public System.EventHandler<CardboardChangeEventArgs> OnCardboardChange;

    /// <summary>
    /// Returns the instance of the singelton !CameraManager!
    /// </summary>
    public static lanroLia_CameraManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Returns the camera type that is currently used
    /// </summary>
    public static SupportedCameraTypes CurrentDeviceUSED
    {
        // Reading or writing this before any Awake has run throws, because instance is still null.
        get { return instance.currentDeviceUSED; }
        set { instance.currentDeviceUSED = value; }
    }


    /// <summary>
    /// Load singelton instance
    /// </summary>
    void Awake()
    {
        // A second instance removes itself and keeps the first as the singleton.
        if(instance != null) { Destroy(this); return; }
        instance = this;

        //load components
        if (menueSetup == null || menueSetup.layer != LayerMask.NameToLayer("MenuUI")) throw new MissingComponentException("No Canvase2DMenu on MenuUI layer found!");
        // Only a Canvas on the MenuUI setup object is switched; without one, the later render mode
        // switch has nothing to act on.
        menuCanvas = menueSetup.GetComponent<Canvas>();

        //debug list devices
        Xoz.RemoteLog.Log("Information", "LIST OF SUPPORTED DEVICES");
        // This only logs what the VR runtime reports; nothing here picks a device from the list.
        foreach (string device in VRSettings.supportedDevices)
        {
            Xoz.RemoteLog.Log("Information", "SUPPORTED DEVICE: " + device);
        }
    }

    /// <summary>
    /// Start the Crosshair callbakcs on the 2D Menue
    /// </summary>
    void Start()
    {
        //initialisiere menu mit standard cardboard
        activateCamera(CurrentDeviceUSED, true, true);

        //deadtimeout reset
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The sleep timeout is set once at start, after the first camera switch, and nothing here
        // ever restores it.
        Debug.Log("Avoiding turn of screen");
    }

    /// <summary>
    /// This abstracts the process of activating a camera to a central method
    /// </summary>
    /// <param name="cameraDevice">cameratype</param>
    public void activateCamera(SupportedCameraTypes cameraDevice, bool alsoSwitchMenu = false, bool force = false)
    {
        //load components
        var inputModuleStandalone = UnityEngine.EventSystems.EventSystem.current.GetComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        // All three input modules must sit on the current EventSystem object; each switch throws
        // before touching any camera if one is missing.
        if (inputModuleStandalone == null) throw new MissingComponentException("No StandaloneInputModule on EventSystem GameObject found!");
        var inputModuleVr = UnityEngine.EventSystems.EventSystem.current.GetComponent<VRInputModule>();
        if (inputModuleVr == null) throw new MissingComponentException("No VRInputModule on EventSystem GameObject found!");
        var inputModuleGvr = UnityEngine.EventSystems.EventSystem.current.GetComponent<GvrPointerInputModule>();
        if (inputModuleGvr == null) throw new MissingComponentException("No GvrPointerInputModule on EventSystem GameObject found!");
        

        //only switch if needed except forced
        if (!force && cameraDevice == CurrentDeviceUSED)
        {
            Debug.Log("Device seems the same");
            // With the same device and no force, the call only continues when the menu must be
            // switched too; otherwise nothing changes.
            if (!alsoSwitchMenu) return;
        } else {
            Debug.Log("Switching Camera to: " + cameraDevice);
        }

        //Set the current device used
        CurrentDeviceUSED = cameraDevice;

        //Deactivate all devices
        ovrCamera.SetActive(false);
        // Every camera rig is turned off first, so exactly one rig is active after the switch
        // below.
        cardboard.SetActive(false);
        daydreamCamera.SetActive(false);
        monoCamera.SetActive(false);

        //activate the assignned by enumeration
        switch (cameraDevice)
        {
            case SupportedCameraTypes.Cardboard:

                //Activate VR control instead in mono
                inputModuleStandalone.enabled = false;
                inputModuleVr.enabled = true;
                inputModuleGvr.enabled = false;

                //Force screen off
                screenRotationToggle.LockRotation();

                //set Active object
                cardboard.SetActive(true);
                // The editor emulator is pointed at the newly active camera so head movement in
                // the editor drives the right view.
                cameraEmulator.m_camera = cardboardCenterParent.gameObject.GetComponent<Camera>();

                //set cc center
                assignCCCenterToTransform(cardboardCenterParent);
                
                //Special solve problem when swiching from 1st daydrea immediately
                StartCoroutine(LoadDevice("cardboard", true));

                // VR is enabled only after the device loads a frame later, so the switch event is
                // raised by LoadDevice rather than here.
                break;

            case SupportedCameraTypes.Daydream:

                //Activate VR control instead in mono
                inputModuleStandalone.enabled = false;
                inputModuleVr.enabled = true;
                inputModuleGvr.enabled = false;

                //Force screen off
                screenRotationToggle.LockRotation();

                // Unlike Cardboard, this branch starts no device load and raises no event; the rig
                // is activated after the center is moved.
                cameraEmulator.m_camera = daydreamControllerParent.gameObject.GetComponent<Camera>();

                //set cc center
                assignCCCenterToTransform(daydreamControllerParent);

                daydreamCamera.SetActive(true);
                break;

            case SupportedCameraTypes.Oculus:

                //Activate VR control instead in mono
                inputModuleStandalone.enabled = false;
                inputModuleVr.enabled = true;
                inputModuleGvr.enabled = false;

                //set object active
                ovrCamera.SetActive(true);

                //fix for renderscale weirdfullness
                if (!SystemInfo.deviceModel.Contains("N910"))
                {
                    // The render scale raises resolution above native by 20 percent; the N910
                    // model gets scale 1 and no anti-aliasing instead.
                    VRSettings.renderScale = 1.2f;
                } else {
                    Debug.Log("Note 4 detected, using render scale 1");
                    VRSettings.renderScale = 1f;
                    QualitySettings.antiAliasing = 0;
                }

                //set cc center
                assignCCCenterToTransform(ovrCenterParent);

                //raise the event
                if (OnCardboardChange != null) OnCardboardChange(this, new CardboardChangeEventArgs() { Activated = true });

                // Oculus raises the event right away with Activated true, since no deferred device
                // load is started for it.
                break;

            case SupportedCameraTypes.MonoScreenCamera:

                //Activate PC control instead in mono
                inputModuleStandalone.enabled = true;
                inputModuleVr.enabled = false;
                inputModuleGvr.enabled = false;

                //deactivate screen on
                screenRotationToggle.OpenRotation();

                //only set on if device loaded and in mono mode
                monoCamera.SetActive(true);

                //set cc center
                assignCCCenterToTransform(monoCamera.transform);

                // An empty name unloads the VR device, and enableVr false keeps VR mode off once
                // the load finishes.
                StartCoroutine(LoadDevice(string.Empty, false));

                break;
        }

        //also switch the canvas rendering
        if (alsoSwitchMenu) switchToVRMenu(!(cameraDevice == SupportedCameraTypes.MonoScreenCamera));
    }

    /// <summary>
    /// This helps to reinit the VR Mode when pasued
    /// </summary>
    /// <param name="pause"></param>
    [System.Diagnostics.Conditional("UNITY_IOS")]
    public void OnApplicationPause( bool pause )
    {
        // This body is empty, and the Conditional attribute drops calls made from code outside iOS
        // builds.
        if( !pause && CurrentDeviceUSED == SupportedCameraTypes.Cardboard ) { }
    }

    /// <summary>
    /// This will reinit the cardboard instance after being paused
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_IOS")]
    private void ReInitCardboard()
    {
    }


    /// <summary>
    /// This Coroutine reactivates the VR mode after an additional frame
    /// that is rendered with the old position. The frame is very short
    /// so this prevents the screen from turning white
    /// </summary>
    /// <returns></returns>
    private IEnumerator ReStartCardboardFrame()
    {
        // Waiting for the end of the frame lets one more frame render before VR mode is turned
        // back on.
        yield return new WaitForEndOfFrame();
        VRSettings.enabled = true;
        if (OnCardboardChange != null) OnCardboardChange(this, new CardboardChangeEventArgs() { Activated = true });
    }

    /// <summary>
    /// The Coroutine waits some frames while switching he camera.
    /// After this dealy VR mode is activated (if wanted) and state messages are sent
    /// </summary>
    /// <param name="deviceName"></param>
    /// <param name="enableVr"></param>
    /// <returns></returns>
    private IEnumerator LoadDevice(string deviceName, bool enableVr)
    {
        // The load is deferred one frame so the camera rigs set active this frame are in place
        // first.
        yield return new WaitForEndOfFrame();

        //load
        VRSettings.LoadDeviceByName(deviceName);

        //wait
        yield return new WaitForEndOfFrame();

        //lame error handling to wait if we need it
        if (!VRSettings.loadedDeviceName.Equals(deviceName))
        {
            Debug.LogError("Failed to load deviceName " + deviceName + ". Waiting extra frame...");
            // On a failed load VR enabled is left untouched, and the event below still reports the
            // requested state.
            yield return null;
        } else
        {
            Debug.Log("Successfully loaded device: " + deviceName);

            //set vr and raise event
            VRSettings.enabled = enableVr;
        }
        
        // Listeners always hear the requested state, even when the device did not load.
        if(OnCardboardChange != null) OnCardboardChange(this, new CardboardChangeEventArgs() { Activated = enableVr });
    }

    /// <summary>
    /// This switches between Mono and VR cursor capabilities
    /// </summary>
    /// <param name="active">true = VR cursor, false = mono cursor</param>
    private void switchToVRMenu(bool active)
    {
        //render world for VR
        if (active)
        {
            // World space lets the menu sit in the scene for VR; overlay draws it flat on the
            // screen for mono.
            menuCanvas.renderMode = RenderMode.WorldSpace;
        } else
        {
            //render overlay for mono
            menuCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }

        //menu reinit
        var menu = menuCanvas.GetComponent<InitUI_2DMenu>();
        if (menu != null)
        {
            // Both calls run on every switch, for mono as well, whenever the menu component is
            // present.
            menu.reinitUI();
            menu.resetToVr();
        }


    }

    /// <summary>
    /// Helper method to assigns the cc center to a transform
    /// </summary>
    /// <param name="newTransform"></param>
    private void assignCCCenterToTransform(Transform newTransform)
    {
        // The center object is reparented and zeroed so it sits exactly at the new rig's origin
        // with no leftover offset.
        ccCenter.parent = newTransform;
        ccCenter.localPosition = Vector3.zero;
        ccCenter.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Not 100% accurate but returns true if in VR or daydream mode is on
    /// </summary>
    /// <returns></returns>
    public bool IsVR()
    {
        // Cardboard is not counted here, even though it also runs in VR mode.
        return (CurrentDeviceUSED == SupportedCameraTypes.Oculus || CurrentDeviceUSED == SupportedCameraTypes.Daydream);
    }

    /// <summary>
    /// The Changeevent that is raised. Will be fals if cardboardframe is reloaded
    /// </summary>
    public class CardboardChangeEventArgs : System.EventArgs
    {
        public bool Activated;
    }

    // Recenter the tracking when the recenter key is pressed
    public void Update() {
        // Recenter only acts in Oculus mode; in other modes the keys are ignored.
        if (Input.GetKeyDown("c") || Input.GetKeyDown(KeyCode.Keypad0)) {
            if (CurrentDeviceUSED == SupportedCameraTypes.Oculus) {
                InputTracking.Recenter();
            }
        }
    }
}
