using UnityEngine;

/// <summary>
/// Closes the linked panel when the crosshair leaves, unless the crosshair is still over this
/// button.
/// </summary>
public class lanroLia_CustomButtonFadeOutPanelOnLeave : lanroLia_iCustomButtonEvents
{
    public lanroLia_PanelControlLite panelControlLiteToFadeOut;
    public bool allowFadeOut = true;
    public bool currentlyOverButton;
    public lanroLia_VRClickManager vrClickManager;
    private float timeUntilFadeOut = 0f;

    public override void OnCrosshairFadeIn()
    {
    }

    /// <summary>
    /// The flag is cleared every frame after the stay callbacks have set it, so it holds only while
    /// the hover is renewed each frame.
    /// </summary>
    void LateUpdate()
    {
        //After the late update, we will leave the button
        currentlyOverButton = false;
    }

    public override void OnCrosshairFadeOut()
    {
        fadeOutButtonOnlyIfNotHoverAndAllowed();
    }

    private void fadeOutOverTime()
    {
    }

    public override void OnRaycastStay()
    {
    }

    public override void OnCrosshairStay()
    {
        //we are still over  the button set the bool to true
        currentlyOverButton = true;
    }

    //only commnads the close if we are not staying on the button
    public void fadeOutButtonOnlyIfNotHoverAndAllowed()
    {
        if (!currentlyOverButton && allowFadeOut)
        {
            // The panel reference must be assigned, or this throws when the crosshair fades out.
            panelControlLiteToFadeOut.fadeOut();
        }
    }
}
