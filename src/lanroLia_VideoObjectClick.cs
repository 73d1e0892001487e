using System;
using Evtelio.UI;
using Services.VO;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reports a click on a view object with its data.
/// </summary>
public class lanroLia_VideoObjectClick : MonoBehaviour, IPointerClickHandler
{
    public lanroLia_SwipeToSelect assignSwipeControl;

    public BaseVO videoInfo;

    public EventHandler<ViewObjClickEventArgs> OnViewObjClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnViewObjClick != null) OnViewObjClick(this, new ViewObjClickEventArgs(videoInfo));
    }
}
