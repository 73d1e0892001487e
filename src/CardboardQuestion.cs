using System;
using UnityEngine;

/// <summary>
/// Asks whether the user has a cardboard; the answer goes to the callback given to Show.
/// </summary>
public class CardboardQuestion : MonoBehaviour, IVRBackButtonInteraction
{
    public Action<bool> HideStartedCallback;

    private Action<bool> resultCallback;

    public bool IsOpen { get; private set; }

    public void Show(bool animated, Action<bool> callback)
    {
        resultCallback = callback;
        IsOpen = true;
    }

    public void OnAnswer(bool hasCardboard)
    {
        Hide(true);
        if (resultCallback != null) resultCallback(hasCardboard);
    }

    public void OnVRBackButtonInteractionDetected()
    {
        Hide(false);
    }

    private void Hide(bool animated)
    {
        IsOpen = false;
        if (HideStartedCallback != null) HideStartedCallback(animated);
        gameObject.SetActive(false);
    }
}
