using UnityEngine;

/// <summary>
/// What a VR button hears from the crosshair: fade in and out when the gaze enters and leaves,
/// and stay while it rests on the button.
/// </summary>
public abstract class lanroLia_iCustomButtonEvents : MonoBehaviour
{
    public abstract void OnCrosshairFadeIn();

    public abstract void OnCrosshairFadeOut();

    public abstract void OnRaycastStay();

    public abstract void OnCrosshairStay();
}
