using UnityEngine;

/// <summary>
/// Receives the phases of a horizontal swipe from lanroLia_SwipeToSelect: its start, the progress
/// while it moves (-1 to 1) and the progress at its end.
/// </summary>
public abstract class SwipeReciever : MonoBehaviour
{
    public abstract void InitSwipe();

    public abstract void SwipeMove(float progress);

    public abstract void EndSwipe(float progress);
}
