using System;
using System.Collections.Generic;
using System.Linq;
using Evtelio.Event;
using Evtelio.Utils;
using Services.VO;
using UnityEngine;

/// <summary>
/// Holds the selected video and how it is played (trailer, stream or download, cardboard or not),
/// starts playback on the movie player and reports its end or error.
/// </summary>
public class VideoSetup : MonoBehaviour
{
    public static VideoSetup Instance { get; private set; }

    [SerializeField]
    private lanroLia_MoviePlayer mediaPlayer;

    [SerializeField]
    private bool useHighQuality = true;

    public event EventHandler<VideoEndedEventArgs> OnEndHandler;

    public event EventHandler<VideoErrorEventArgs> OnVideoErrorHandler;

    /// <summary>
    /// Kept in PlayerPrefs, so the next start stays in cardboard mode.
    /// </summary>
    public bool PersistentCardboardMode
    {
        get { return PlayerPrefs.GetInt("persistentCardboardMode", 0) == 1; }
        set { PlayerPrefs.SetInt("persistentCardboardMode", value ? 1 : 0); }
    }

    public lanroLia_MoviePlayer CurrentMediaPlayer { get { return mediaPlayer; } }

    public ProductVO CurrentProduct { get; private set; }

    public TicketVO CurrentTicket { get; private set; }

    public int CurrentIndex { get { return CurrentProduct == null ? -1 : IndexOfVideo(CurrentProduct); } }

    private int currentGroupType;
    private bool isTrailer, isDownload, useCardboard, isPlaying;

    public List<ProductVO> CurrentProducts
    {
        get
        {
            var proxy = EvtelioGame.Instance.ServiceProxy;
            return (currentGroupType == 0 ? proxy.AvailableCoasterProducts : proxy.AvailableEventProducts) ?? new List<ProductVO>();
        }
    }

    void Awake()
    {
        Instance = this;
        mediaPlayer.OnEnd += () => EndVideo(false);
    }

    public void setCurrendGroupType(int groupType) { currentGroupType = groupType; }

    /// <summary>
    /// Selects the video and hands it to the detail view through the preview switcher.
    /// </summary>
    public void SelectVideo(ProductVO product, bool trailer)
    {
        CurrentProduct = product;
        isTrailer = trailer;
        if (PreviewImageSwitcher.Instance != null) PreviewImageSwitcher.Instance.SwitchToVideo(product);
    }

    /// <summary>
    /// Selects the ticket and hands it to the ticket detail view, which may still be hidden.
    /// </summary>
    public void SelectTicket(TicketVO ticket)
    {
        CurrentTicket = ticket;
        foreach (var preview in Resources.FindObjectsOfTypeAll<Evtelio.UI.TicketContentPreview>()) preview.Data = ticket;
    }

    public int IndexOfVideo(ProductVO product) { return CurrentProducts.FindIndex(x => x.Id == product.Id); }

    public bool IsNextDirection(int currentIndex, int newIndex) { return newIndex >= currentIndex; }

    public bool IsUsingHighQuality() { return useHighQuality; }

    public void DoTrailer(bool trailer) { isTrailer = trailer; if (trailer) isDownload = false; }

    public void DoDownload(bool download) { isDownload = download; if (download) isTrailer = false; }

    public void DoStream(bool stream) { DoDownload(!stream); isTrailer = false; }

    public void UseCardboard(bool cardboard) { useCardboard = cardboard; }

    public bool GetIsTrailer() { return isTrailer; }

    public bool GetIsDownload() { return isDownload; }

    public bool GetUseCardboard() { return useCardboard; }

    /// <summary>
    /// Plays the trailer, the downloaded file or the stream of the current product, and switches to
    /// the video player. A missing product or downloaded file is reported as error.
    /// </summary>
    public void Play()
    {
        var videos = CurrentProduct == null ? null : CurrentProduct.Videos;
        string url = null;
        if (videos != null && isTrailer) url = (useHighQuality ? videos.TrailerHigh : videos.TrailerLow).Url;
        else if (videos != null && isDownload && DownloadTools.Instance.IsDownloaded(CurrentProduct)) url = Filesystem.Combine(DownloadTools.VideoPath, DownloadTools.GetFileName(CurrentProduct));
        else if (videos != null && !isDownload) url = (useHighQuality ? videos.DownloadHigh : videos.DownloadLow).Url;

        if (string.IsNullOrEmpty(url))
        {
            if (OnVideoErrorHandler != null) OnVideoErrorHandler(this, new VideoErrorEventArgs());
            return;
        }

        isPlaying = true;
        mediaPlayer.Load(url);
        MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VideoPlayer);
    }

    /// <summary>
    /// The user stops the video; the end is reported as cancelled.
    /// </summary>
    public void CancelVideo()
    {
        mediaPlayer.Stop();
        EndVideo(true);
    }

    /// <summary>
    /// Stops a video that is still loading, without reporting an end.
    /// </summary>
    public void StopBuffering()
    {
        isPlaying = false;
        mediaPlayer.Stop();
    }

    /// <summary>
    /// Sets the user's own value in the current product's rating and returns that rating, or null
    /// when the product has none.
    /// </summary>
    public RatingVO UpdateVideoRatingsOwnValue(int videoId, float value)
    {
        var product = CurrentProducts.FirstOrDefault(x => x.Id == videoId) ?? CurrentProduct;
        if (product == null || product.Id != videoId || product.Rating == null) return null;

        var rating = product.Rating;
        if (rating.Own <= 0) rating.Count++;
        rating.Sum += value - Mathf.Max(rating.Own, 0f);
        rating.Own = value;
        rating.Average = rating.Sum / rating.Count;
        return rating;
    }

    private void EndVideo(bool cancelledByUser)
    {
        if (!isPlaying) return;
        isPlaying = false;
        if (OnEndHandler != null) OnEndHandler(this, new VideoEndedEventArgs { CancelledByUser = cancelledByUser, PlayedDuration = mediaPlayer.PlayedDuration });
    }
}
