using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Helper to make some nice UI animations of uiGroups
/// </summary>
public class UiGroupAnimator : MonoBehaviour {

    /// <summary>
    /// Every component, which should be animated
    /// </summary>
    public Graphic[] UiChildren;

    /// <summary>
    /// If you don't want to animate the original root coordinates, 
    /// you can set an empty transform as fake root
    /// </summary>
    public Transform FakeParentTransform;
    /// <summary>
    /// Saved by FakeParentStart so FakeParentStop can put the fake root back under its previous
    /// parent.
    /// </summary>
    private Transform originalParent;

    public bool isAnimating { get; private set; }

    public bool assignAtRuntime;
    public Graphic[] ActivateAfterRuntimeAssignment;
    /// <summary>
    /// Collects every Graphic below this object, leaving out the listed ones by deactivating them
    /// during the search, then reactivates them.
    /// </summary>
    public void ReAssignChildren()
    {
        foreach (var item in ActivateAfterRuntimeAssignment)
        {
            if (item == null)
            {
                continue;
            }

            item.gameObject.SetActive(false);
        }

        // Finds only active children, so the listed objects being inactive keeps them out of the
        // animated set.
        UiChildren = GetComponentsInChildren<Graphic>();

        foreach (var item in ActivateAfterRuntimeAssignment)
        {
            if (item == null)
            {
                continue;
            }

            item.gameObject.SetActive(true);
        }
    }

    void Awake()
    {
        isAnimating = false;
    }

    void Start()
    {
        if (assignAtRuntime)
        {
            // Unlike ReAssignChildren, this search does not hide the listed objects first.
            UiChildren = GetComponentsInChildren<Graphic>();
            
        }

        // The listed objects are activated after the search either way.
        foreach (var item in ActivateAfterRuntimeAssignment)
        {
            if (item == null)
            {
                continue;
            }

            item.gameObject.SetActive(true);
        }

    }

    #region	Animate_Commands
	
	/// <summary>
	/// Structure for an animation information
	/// </summary>
	public struct AnimationInfomation
	{
		public bool UseLocalPosition;
		
		public Vector3 StartPosition;
		public Vector3 GoalPosition;
		
		public Vector3 StartScale;
		public Vector3 GoalScale;

		public float StartAlpha;		
		public float GoalAlpha;
		
		public float Seconds;
		public float Delay;
	}

    private float lastAlpha = 1f;

    /// <summary>
    /// Coroutine that animates position, scale and alpha from start to goal; startPercent above 0
    /// resumes part way and skips the initial setup and delay.
    /// </summary>
    public IEnumerator AnimateAsync(AnimationInfomation anim, float startPercent = 0f)
    {
        isAnimating = true;

        // Only a fresh start snaps to the start values, waits the delay and activates the object.
        if (startPercent == 0f)
        {
            FakeParentStart();
            if (anim.UseLocalPosition)
            {
                transform.localPosition = anim.StartPosition;
            }
            else
            {
                transform.position = anim.StartPosition;
            }
            transform.localScale = anim.StartScale;
            FakeParentStop();
            AlphaChange(anim.StartAlpha);
            
            // One frame is waited so the start values are shown before any delay.
            yield return null;

            // wait some time if delay was defined
            if (anim.Delay > 0f)
            {
                yield return new WaitForSeconds(anim.Delay);
            }

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            yield return null;
        }
		// Seconds must be above 0; at 0 the step is infinite and the loop exits after one pass, at
		// a negative value it never ends.
		for (float t = startPercent; t <= 1; t += Time.deltaTime / anim.Seconds)
        {
            FakeParentStart();
            if (anim.UseLocalPosition)
            {
                transform.localPosition = Vector3.Lerp(anim.StartPosition, anim.GoalPosition, t);
            }
            else
            {
                transform.position = Vector3.Lerp(anim.StartPosition, anim.GoalPosition, t);
            }
			transform.localScale = Vector3.Lerp(anim.StartScale, anim.GoalScale, t);
            FakeParentStop();
            AlphaChange(Mathf.Lerp(anim.StartAlpha, anim.GoalAlpha, t));
			yield return new WaitForEndOfFrame();
		}
        // The loop can stop short of t = 1, so the goal values are set exactly here.
        FakeParentStart();
        if (anim.UseLocalPosition)
        {
            transform.localPosition = anim.GoalPosition;
        }
        else
        {
            transform.position = anim.GoalPosition;
        }
        transform.localScale = anim.GoalScale;
        AlphaChange(anim.GoalAlpha);
        FakeParentStop();

        isAnimating = false;
		yield break;
	}

    /// <summary>
    /// Sets the animation to a given progress in one call, for driving it from outside, for example
    /// by a slider.
    /// </summary>
    public void AnimateManual(AnimationInfomation anim, float progress)
    {
        // Values outside 0 to 1 are clamped, so progress 1.5 shows the goal state.
        progress = Mathf.Clamp01(progress);

        // An inactive object is given the start alpha before activation, so it does not flash at
        // its old alpha.
        if (!gameObject.activeSelf)
        {
            AlphaChange(Mathf.Lerp(anim.StartAlpha, anim.GoalAlpha, 0f));
            gameObject.SetActive(true);
        }
        FakeParentStart();
        if (anim.UseLocalPosition)
        {
            transform.localPosition = Vector3.Lerp(anim.StartPosition, anim.GoalPosition, progress);
        }
        else
        {
            transform.position = Vector3.Lerp(anim.StartPosition, anim.GoalPosition, progress);
        }
        transform.localScale = Vector3.Lerp(anim.StartScale, anim.GoalScale, progress);
        FakeParentStop();
        AlphaChange(Mathf.Lerp(anim.StartAlpha, anim.GoalAlpha, progress));
    }

    /// <summary>
    /// Animates the transform as specified from passed animation information structure
    /// </summary>
    /// <param name="anim">The animation information</param>
    public void Animate(AnimationInfomation anim)
    {
        isAnimating = true;

        // Runs the whole loop in a single frame, so only the final state of the loop is ever seen.
        // The unscaled frame time keeps the loop moving while the time scale is zero.
        for (float i = 0; i <= 1; i += Time.unscaledDeltaTime / anim.Seconds)
        {
            if (anim.UseLocalPosition)
            {
                transform.localPosition = Vector3.Lerp(anim.StartPosition, anim.GoalPosition, i);
            }
            else
            {
                transform.position = Vector3.Lerp(anim.StartPosition, anim.GoalPosition, i);
            }
            transform.localScale = Vector3.Lerp(anim.StartScale, anim.GoalScale, i);
            AlphaChange(Mathf.Lerp(anim.StartAlpha, anim.GoalAlpha, i));
        }
        // The loop can stop short of 1, so the goal values are set exactly here.
        if (anim.UseLocalPosition)
        {
            transform.localPosition = anim.GoalPosition;
        }
        else
        {
            transform.position = anim.GoalPosition;
        }
        transform.localScale = anim.GoalScale;
        AlphaChange(anim.GoalAlpha);
        isAnimating = false;
    }

    #endregion	Animate_Commands

    #region	direct_variable_manipulations

    /// <summary>
    /// Temporarily puts the fake root under this transform so it moves along with it while position
    /// and scale are set.
    /// </summary>
    private void FakeParentStart()
    {
        if (FakeParentTransform != null)
        {
            originalParent = FakeParentTransform.parent;
            // worldPositionStays is true, so reparenting does not itself move the fake root.
            FakeParentTransform.SetParent(transform, true);
        }
    }

    /// <summary>
    /// Must follow every FakeParentStart, or the fake root stays under this transform.
    /// </summary>
    private void FakeParentStop()
    {
        if (FakeParentTransform != null)
        {
            FakeParentTransform.SetParent(originalParent, true);
        }
    }

    /// <summary>
    /// Changes the alpha value of every child
    /// </summary>
    /// <param name="alpha">New alpha value</param>
    public void AlphaChange(float alpha)
    {
		// Only alpha changes; the colour channels of each child are kept.
		foreach (var uiChild in UiChildren) 
		{
            // Children destroyed since they were collected are skipped.
            if (uiChild == null)
            {
                continue;
            }

            Color c = uiChild.color;
            c.a = alpha;
			uiChild.color = c;
		}
        lastAlpha = alpha;
    }
    #endregion	direct_variable_manipulations
}
