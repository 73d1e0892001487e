/*
 * Shows a product in a preview panel, either at once or with a short slide-and-fade animation run
 * as a coroutine. The first instance to wake or call init becomes the static Instance. init
 * records the group animator's position, which the animation uses as its goal; SwitchToVideo runs
 * init once, while SwitchToVideoAsync uses the stored position as it is, which stays zero until
 * init has run.
 */
using Evtelio.UI;
using Services.VO;
using System.Collections;
using UnityEngine;

public class PreviewImageSwitcher : MonoBehaviour
{

    private bool isInited;

    Vector3 initPosition = Vector3.zero;
    Vector3 localInitPosition = Vector3.zero;

   
    [UnityEngine.SerializeField]
    private VideoContentPreview Current;
    [UnityEngine.SerializeField]
    private UiGroupAnimator CurrentGorupAnimator;
    private Coroutine paginCoroutine;
    /// <summary>
    /// Busy flag: set when an animation starts and cleared when it ends. While it is set,
    /// SwitchToVideoAsync refuses new requests.
    /// </summary>
    private bool coroutineBreak = false;
    private ProductVO startVideo;
    private int startIndex;
    private int newIndex;
    private int dynamicIndex;
    private ProductVO manualVideo;
    private bool nextDirection;
    private static PreviewImageSwitcher instance;

    public static PreviewImageSwitcher Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Disabling stops the switch coroutine, so it can no longer clear the busy flag.
    void OnDisable()
    {
        coroutineBreak = false;
    }

    public void init()
    {
        if (instance == null)
        {
            instance = this;
        }
        initPosition = CurrentGorupAnimator.transform.position;
        localInitPosition = CurrentGorupAnimator.transform.localPosition;
    }

    public void SwitchToVideo(ProductVO video)
    {
        if (!isInited)
        {
            init();
            isInited = true;
        }
        Current.UpdateWithData(video);
    }

    /// <summary>
    /// Returns false and starts nothing while an animation is marked busy. Otherwise it stops any
    /// stored coroutine, starts a new animation and returns true.
    /// </summary>
    public bool SwitchToVideoAsync(ProductVO video)
    {
        if (!coroutineBreak)
        {
            if (paginCoroutine != null)
            {
                StopCoroutine(paginCoroutine); 
            }
            paginCoroutine = StartCoroutine(switchToVideoAsync(video));
            return true;
        }
        return false;
    }

    IEnumerator switchToVideoAsync(ProductVO video, float startPercent = 0, int forceDirection = 0)
    {
        coroutineBreak = true;
	    float correction = 1;
        // The correction scales the 150-unit slide. On other device types the start point is 1.5
        // units to the side instead of 150.
        if (lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
        {
            correction = 0.01f;
        }
        Current.UpdateWithData(video);
        bool nextDirection = true;
        // Unless forceDirection is nonzero, where a positive value means next, VideoSetup decides
        // the direction from the current index and the target video's index. Next starts the panel
        // to the right of initPosition; otherwise it starts to the left.
        if (forceDirection == 0) nextDirection = VideoSetup.Instance.IsNextDirection(VideoSetup.Instance.CurrentIndex, VideoSetup.Instance.IndexOfVideo(video));
        else nextDirection = forceDirection > 0;
        UiGroupAnimator.AnimationInfomation currentAnimation
            = new UiGroupAnimator.AnimationInfomation();
        currentAnimation.UseLocalPosition = false;
        currentAnimation.StartPosition = initPosition + new Vector3((nextDirection ? 1 : -1) * 150 * correction, 0);
        currentAnimation.GoalPosition = initPosition;
        currentAnimation.StartScale = Vector3.one;
        currentAnimation.GoalScale = Vector3.one;
        currentAnimation.StartAlpha = 0.0f;
        currentAnimation.GoalAlpha = 1.0f;
        currentAnimation.Seconds = 0.25f;
        // Fades from 0 to 1 over 0.25 seconds, starting at startPercent. The busy flag is cleared
        // only after the animator finishes.
        yield return CurrentGorupAnimator.AnimateAsync(currentAnimation, startPercent);
        coroutineBreak = false;
    }

}
