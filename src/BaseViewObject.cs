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

    /// <summary>
    /// Returns Data as T, or null when it holds no T.
    /// </summary>
    protected T TryGetDataAs<T>() where T : BaseVO
    {
        return data as T;
    }
}
