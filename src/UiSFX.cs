/*
 * Mute acts on the global AudioListener volume, so it silences every sound in the app; Awake
 * restores it from PlayerPrefs and MuteToggle flips and saves it.
 */
using UnityEngine;

/// <summary>
/// Plays the UI sounds: clicks, the buy pling and the menu loop, which the mute toggle silences.
/// </summary>
public class UiSFX : MonoBehaviour
{
    public static UiSFX Instance { get; private set; }

    [SerializeField]
    private AudioSource sfxSource;

    [SerializeField]
    private AudioSource loopSource;

    [SerializeField]
    private AudioClip clickClip;

    [SerializeField]
    private AudioClip buyClip;

    private const string MuteKey = "mute";

    void Awake()
    {
        Instance = this;
        // A stored 1 means muted; a missing key counts as 0, so a first start plays at full
        // volume.
        AudioListener.volume = PlayerPrefs.GetInt(MuteKey, 0) == 1 ? 0f : 1f;
    }

    public void Click()
    {
        if (sfxSource != null) sfxSource.PlayOneShot(clickClip);
    }

    public void BuyPling()
    {
        if (sfxSource != null) sfxSource.PlayOneShot(buyClip);
    }

    public void StartLoop()
    {
        if (loopSource != null) loopSource.Play();
    }

    public void StopLoop()
    {
        if (loopSource != null) loopSource.Stop();
    }

    public void MuteToggle()
    {
        // Any volume above zero counts as sound on, so 0.5 toggles to 0 and then back to 1.
        AudioListener.volume = AudioListener.volume > 0f ? 0f : 1f;
        PlayerPrefs.SetInt(MuteKey, AudioListener.volume > 0f ? 0 : 1);
    }
}
