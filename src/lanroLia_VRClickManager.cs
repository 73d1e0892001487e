using UnityEngine;

/// <summary>
/// Shows the VR crosshair used to click by gaze.
/// </summary>
public class lanroLia_VRClickManager : MonoBehaviour
{
    [SerializeField]
    private GameObject crosshair;

    public void ForceFadeOutCrosshair()
    {
        fadeOutCrosshairInstant();
    }

    public void fadeOutCrosshairInstant()
    {
        if (crosshair != null) crosshair.SetActive(false);
    }
}
