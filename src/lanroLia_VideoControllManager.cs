/*
 * Shows either the VR or the flat-screen video controls, or hides both.
 */
using UnityEngine;

public class lanroLia_VideoControllManager : MonoBehaviour
{
    public lanroLia_MoviePlayer currentMoviePlayer;

    [SerializeField]
    private GameObject vrVideoControls;

    [SerializeField]
    private GameObject screenVideoControls;

    public void closeAllVideoControls()
    {
        if (vrVideoControls != null) vrVideoControls.SetActive(false);
        if (screenVideoControls != null) screenVideoControls.SetActive(false);
    }

    /// <summary>
    /// True shows the VR panel and hides the screen panel, false the reverse; a panel left unset is
    /// skipped.
    /// </summary>
    public void useVRVideoControl(bool useVR)
    {
        if (vrVideoControls != null) vrVideoControls.SetActive(useVR);
        if (screenVideoControls != null) screenVideoControls.SetActive(!useVR);
    }
}
