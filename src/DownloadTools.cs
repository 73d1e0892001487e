/*
 * Keeps one VideoDownload per product id in downloads. StartDownload creates and registers it and
 * hands it OnProgress and OnFinish, which only queue closures into mainThreadActions, so they can
 * be called from any thread. Update drains that queue under its lock each frame. There the finish
 * closure drops the entry and raises VideoDownloadFinished with whether the file now counts as
 * downloaded. AbortDownload and DeleteVideo remove the entry at once, so a finish queued later for
 * that download is ignored.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Evtelio.Utils;
using Services.VO;
using UnityEngine;

/// <summary>
/// Starts, tracks, aborts and deletes the video downloads. A video counts as downloaded when its
/// file exists without the lock file that VideoDownload keeps beside a partial download. The
/// events are raised on the main thread, in Update.
/// </summary>
public class DownloadTools : MonoBehaviour
{
    public static DownloadTools Instance { get; private set; }

    public event Action<ProductVO, float> VideoDownloadProgress;
    public event Action<ProductVO, bool> VideoDownloadFinished;
    public event Action<ProductVO> VideoDownloadAborted;
    public event Action<ProductVO> VideoDeleted;

    /// <summary>
    /// Keyed by product id. An entry can sit in the Finished or Error state until OnFinish,
    /// AbortDownload or DeleteVideo removes it, which is why HasDownload can be true while
    /// IsDownloading is false.
    /// </summary>
    private readonly Dictionary<int, VideoDownload> downloads = new Dictionary<int, VideoDownload>();
    /// <summary>
    /// Guarded by locking on the list itself; RunOnMainThread fills it and Update empties it.
    /// </summary>
    private readonly List<Action> mainThreadActions = new List<Action>();

    public static string VideoPath
    {
        get { return Filesystem.Combine(Filesystem.PersistentPath, "Videos"); }
    }

    public static string GetFileName(ProductVO product)
    {
        // For example, product id 42 gives 42.mp4, and IsDownloaded then looks for 42.lock beside
        // it.
        return product.Id + ".mp4";
    }

    /// <summary>
    /// Asks the server for the size of the file behind the uri; -1 when it does not say.
    /// </summary>
    public static long GetFileSizeByte(Uri uri)
    {
        var request = WebRequest.Create(uri);
        // HEAD asks only for the headers, so the size comes back without the body being
        // transferred.
        request.Method = "HEAD";
        using (var response = request.GetResponse())
        {
            return response.ContentLength;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        Action[] actions;
        lock (mainThreadActions)
        {
            // Copying and clearing under the lock lets the actions run outside it; an action that
            // queues another one does not touch the array being iterated, and the new action runs
            // on the next frame.
            actions = mainThreadActions.ToArray();
            mainThreadActions.Clear();
        }
        foreach (var action in actions) action();
    }

    public bool IsDownloaded(ProductVO product)
    {
        return Filesystem.FileExists(VideoPath, GetFileName(product))
            && !Filesystem.FileExists(VideoPath, System.IO.Path.GetFileNameWithoutExtension(GetFileName(product)) + ".lock");
    }

    public bool IsDownloading(ProductVO product)
    {
        VideoDownload download;
        return downloads.TryGetValue(product.Id, out download)
            && download.DownloadState != VideoDownload.State.Finished && download.DownloadState != VideoDownload.State.Error;
    }

    public bool HasDownload(ProductVO product)
    {
        return downloads.ContainsKey(product.Id);
    }

    public float GetProgressOfVideo(ProductVO product)
    {
        VideoDownload download;
        return downloads.TryGetValue(product.Id, out download) ? download.Progress : 0f;
    }

    public void StartDownload(ProductVO product)
    {
        // A running download is kept as it is, while one that ended in Finished or Error is
        // replaced by the new VideoDownload below.
        if (IsDownloading(product)) return;

        if (!Filesystem.DirectoryExists(VideoPath)) Filesystem.CreateDirectory(VideoPath, true);

        var download = new VideoDownload();
        // The indexer overwrites an earlier entry for this id, so a finish from the replaced
        // download no longer finds its object and stays silent.
        downloads[product.Id] = download;
        download.Download(product, VideoPath, GetFileName(product), OnProgress, OnFinish, this);
    }

    public void AbortDownload(ProductVO product)
    {
        VideoDownload download;
        if (!downloads.TryGetValue(product.Id, out download)) return;

        // Removed before Abort so that a finish queued by the aborted download fails the
        // ContainsValue check in OnFinish.
        downloads.Remove(product.Id);
        download.Abort();
        if (VideoDownloadAborted != null) VideoDownloadAborted(product);
    }

    public void DeleteVideo(ProductVO product)
    {
        if (Filesystem.FileExists(VideoPath, GetFileName(product))) Filesystem.DeleteFile(VideoPath, GetFileName(product));
        downloads.Remove(product.Id);
        if (VideoDeleted != null) VideoDeleted(product);
    }

    private void OnProgress(VideoDownload download)
    {
        // The closure reads download.Progress when Update runs it, not at the moment the progress
        // was reported.
        RunOnMainThread(() => { if (VideoDownloadProgress != null) VideoDownloadProgress(download.Video, download.Progress); });
    }

    private void OnFinish(VideoDownload download)
    {
        RunOnMainThread(() =>
        {
            // Drops finishes of downloads that were aborted, deleted or replaced in the meantime.
            if (!downloads.ContainsValue(download)) return;
            downloads.Remove(download.Video.Id);
            // Reports IsDownloaded rather than a flag from the download itself, so a file that
            // still has its lock file reports false.
            if (VideoDownloadFinished != null) VideoDownloadFinished(download.Video, IsDownloaded(download.Video));
        });
    }

    private void RunOnMainThread(Action action)
    {
        lock (mainThreadActions) mainThreadActions.Add(action);
    }
}
