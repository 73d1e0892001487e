/*
 * Locks a button for timer seconds after a press. ButtonPressed turns off the button's
 * interactable state and the listed colliders, and ResetState, scheduled with Invoke, turns them
 * back on and raises OnReset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UiButtonTimeOut : MonoBehaviour {

    public UnityEvent OnReset;

    private Button button;

    public Collider[] disableComponentsOnInactive;

    public float timer = 3;
	

    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void ButtonPressed()
    {
        button.interactable = false;

        foreach (Collider collider in disableComponentsOnInactive)
        {
            collider.enabled = false;
        }

        // Invoke finds ResetState by name, so renaming that method stops the reset from happening.
        Invoke("ResetState", timer);
    }


    private void ResetState()
    {
        button.interactable = true;

        foreach (Collider collider in disableComponentsOnInactive)
        {
            collider.enabled = true;
        }

        OnReset.Invoke();
    }
	
}
