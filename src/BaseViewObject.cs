using System;
using Services.VO;
using UnityEngine;

/// <summary>
/// A view object shows one data item; setting Data lets the subclass update its view.
/// </summary>
public class BaseViewObject : MonoBehaviour
{
    private BaseVO data;

    public BaseVO Data
    {
        get { return data; }
        set
        {
            data = value;
            OnDataChanged();
        }
    }

    protected virtual void OnDataChanged()
    {
    }
}
