using UnityEngine;

/// <summary>
/// Locks the screen to landscape while a video plays and lets it rotate again in the menu.
/// </summary>
public class ScreenRotationToggle : MonoBehaviour
{
    public void LockRotation()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    public void OpenRotation()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
