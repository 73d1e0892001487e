using System;
using UnityEngine;

/// <summary>
/// Plays one 360 video on the video sphere. It counts the played time with the frames and tells
/// when the clip has reached its length.
/// </summary>
public class lanroLia_MoviePlayer : MonoBehaviour
{
    [SerializeField]
    private float length = 10f;

    public event Action OnEnd;

    public string Url { get; private set; }

    public bool IsPlaying { get; private set; }

    public float PlayedTime { get; private set; }

    public float PlayedDuration { get { return length > 0f ? Mathf.Clamp01(PlayedTime / length) : 0f; } }

    public void Load(string url)
    {
        Url = url;
        PlayedTime = 0f;
        IsPlaying = true;
    }

    public void Stop()
    {
        IsPlaying = false;
    }

    /// <summary>
    /// Shows the first frame at once, before the video is buffered.
    /// </summary>
    public void fakeFirstFrame()
    {
        PlayedTime = 0f;
    }

    /// <summary>
    /// Leaving the video sphere stops the video.
    /// </summary>
    public void menuSwitch(bool switchBack)
    {
        if (switchBack) Stop();
    }

    void Update()
    {
        if (!IsPlaying) return;

        PlayedTime += Time.deltaTime;
        if (PlayedTime >= length)
        {
            IsPlaying = false;
            if (OnEnd != null) OnEnd();
        }
    }
}
