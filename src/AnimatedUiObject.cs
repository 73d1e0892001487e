/*
 * Fades and grows a UI graphic into view each time its object is enabled, unless a limiter
 * component on the same object reports the feature as limited, in which case the object switches
 * itself off. Awake records the graphic's resting color and scale, and the coroutine interpolates
 * back to them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Evtelio.Services;
public class AnimatedUiObject : MonoBehaviour {

    public Graphic visibleObject;
    public float delaySeconds;
    public float durationSecondsOverride;

    private float durationSeconds = 0.2f;
    private Color originalColor;
    private Vector3 originalScale;
    private Color fadedColor;
    private Vector3 fadedScale;

    private AnimatedUiObjectLimiterPlugin limiterPlugin;

    public bool doScale = true;

    void Awake() {
		limiterPlugin = GetComponent<AnimatedUiObjectLimiterPlugin>();

        // Without an assigned graphic, the one on this object is used; Unity runs Awake before
        // OnEnable, so these cached values exist when the fade starts.
        if(visibleObject == null) {
            visibleObject = GetComponent<Graphic>();
        }
        originalColor = visibleObject.color;
        fadedColor    = originalColor;
        fadedColor.a  = 0.5f;
        // A zero override keeps the 0.2 second default.
        if(durationSecondsOverride != 0.0f) {
            durationSeconds = durationSecondsOverride;
        }
        originalScale = transform.localScale;
        fadedScale    = originalScale * 0.9f;
    }

    void Update() {
    }

    void OnEnable() {
		if(limiterPlugin != null) {
			if (!limiterPlugin.IsFeatureLimitedOnThisDevice())
        		StartCoroutine("FadeIn");
			else {
				this.gameObject.SetActive(false);
			}
		} else {
			StartCoroutine("FadeIn");
		}
    }

    IEnumerator FadeIn() {
        // Zero scale keeps the element hidden for the whole delay.
        transform.localScale = Vector3.zero;
        yield return new WaitForSeconds(delaySeconds);

        // start of animation, set invisible or small
        transform.localScale    = doScale ? fadedScale : originalScale;
        visibleObject.color     = fadedColor;

        // during animation, interpolate from the faded values to the originals
        for(float t = 0; t <= 1; t += Time.deltaTime / durationSeconds) {
            if(doScale) {
                transform.localScale = Vector3.Lerp(fadedScale, originalScale, t);
            }
            visibleObject.color  = Color.Lerp(fadedColor, originalColor, t);
            yield return null;
        }

        // ensure the final values are set
        transform.localScale    = originalScale;
        visibleObject.color     = originalColor;
    }
}
