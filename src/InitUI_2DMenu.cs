using UnityEngine;

/// <summary>
/// Keeps the 2D menu canvas where the scene placed it, so a camera switch can put it back.
/// </summary>
public class InitUI_2DMenu : MonoBehaviour
{
    private Vector3 startPosition;
    private Quaternion startRotation;
    private Vector3 startScale;

    void Awake()
    {
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
        startScale = transform.localScale;
    }

    /// <summary>
    /// Puts the menu back to its start position and size.
    /// </summary>
    public void reinitUI()
    {
        transform.localPosition = startPosition;
        transform.localScale = startScale;
    }

    /// <summary>
    /// Turns the menu back to face the viewer as at the start.
    /// </summary>
    public void resetToVr()
    {
        transform.localRotation = startRotation;
    }
}
