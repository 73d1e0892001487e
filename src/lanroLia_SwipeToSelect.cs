using UnityEngine;

/// <summary>
/// Tells whether the pointer is swiping the pager, so that a swipe is not taken as a click.
/// </summary>
public class lanroLia_SwipeToSelect : MonoBehaviour
{
    public bool IsSwiping { get; set; }
}
