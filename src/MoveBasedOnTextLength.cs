/*
 * Moves a UI element's lower-left offset by moveIfOverTreshold when usedText has more than
 * charTreshold characters, and restores the offsetMin captured in Start otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveBasedOnTextLength : MonoBehaviour {
    [SerializeField]
    Text usedText;
    Vector3 defaultPosition;
    RectTransform rectTransform;
    public int charTreshold = 15;

    public Vector2 moveIfOverTreshold = Vector2.zero;
    Vector2 offsetMin = Vector2.zero;

    // Use this for initialization
    void Start () {
        rectTransform = this.GetComponent<RectTransform>();
        defaultPosition = this.transform.GetComponent<RectTransform>().localPosition;
        offsetMin = rectTransform.offsetMin;
    }

    void OnEnable()
    {
        if (lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
        {
            // Runs the check by name 0.1 seconds after enabling, and only when the device type is
            // MonoScreenCamera.
            Invoke("CheckLength", 0.1f);
        }
    }

    public void CheckLength()
    {
        // Example: with the default threshold of 15, a 16-character text shifts the element, while
        // exactly 15 does not.
        if (usedText.text.Length > charTreshold)
        {
            rectTransform.offsetMin = offsetMin + moveIfOverTreshold;
        } else
        {
            rectTransform.offsetMin = offsetMin;
        }
    }
}
