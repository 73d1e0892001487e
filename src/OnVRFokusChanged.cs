/*
 * Passes OVRManager's VR focus acquired and lost notifications on to UnityEvents set in the
 * Inspector, subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnVRFokusChanged : MonoBehaviour {

    public bool OnlyCallAquiredIfFokusWasLostBefore = false;
    public UnityEvent OnVrFokusAquired;
    public UnityEvent OnVrFokusLost;

    bool wasLost = false;
	// Use this for initialization
	void Start () {
        OVRManager.VrFocusAcquired += VrFocusAquired;
        OVRManager.VrFocusLost += VrFocusLost;
    }
    void OnDestroy () {
        OVRManager.VrFocusAcquired -= VrFocusAquired;
        OVRManager.VrFocusLost -= VrFocusLost;
    }
    public void VrFocusAquired()
    {
        Debug.Log("VrFocusAquired");
        // With the flag set, the acquired event fires only after at least one loss. wasLost is
        // never reset, so every later acquisition fires as well.
        if ((!OnlyCallAquiredIfFokusWasLostBefore) || (OnlyCallAquiredIfFokusWasLostBefore && wasLost))
        {
            OnVrFokusAquired.Invoke();
        }
    }

	public void VrFocusLost()
    {
        Debug.Log("VrFocusLost");
        wasLost = true;
        OnVrFokusLost.Invoke();
    }
}
