/*
 * Downloads one video file to disk in the background and checks that its size matches the remote
 * file before calling it finished. Download picks the URL by quality setting, then starts
 * AsyncDownload, which calls StartDownloadLarge. That method writes a lock file and starts the
 * WebClient transfer. The WebClient events drive the rest: DownloadProgressChanged updates
 * Progress, and DownloadFileCompleted validates the file, cleans up and sets the final state.
 * Callers follow the download through the OnProgress and OnFinish callbacks and the Progress and
 * DownloadState properties.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;
using Services.VO;
using Evtelio.Utils;
using CielaSpike;
using ICSharpCode.SharpZipLib.Zip;
using Calladex;

public class VideoDownload
{
    /// <summary>
    /// Percentage from 0 to 100. The transfer fills 0–95, validation sets 98, and a size match sets
    /// 100.
    /// </summary>
    public float Progress { get; private set; }
    public State DownloadState { get; private set; }
    public ProductVO Video { get; private set; }

    public delegate void OnFinish(VideoDownload videodownload);
    public delegate void OnProgress(VideoDownload videodownload);
    public enum State { Waiting, Downloading, Validating, Finished, Error}

    private Uri uri;
    private string FileName;
    private string TargetPath;

    private WebClient client;
    private OnFinish onFinish;
    private OnProgress onProgress;
    private MonoBehaviour behavior;
    private Task asyncTask;

    /// <summary>
    /// Abort uses client and asyncTask, which are only assigned after this method and
    /// StartDownloadLarge have run.
    /// </summary>
    public void Download(ProductVO videoData, string targetPath, string targetFileName, OnProgress progress, OnFinish finish, MonoBehaviour mb)
    {
        onFinish = finish;
        onProgress = progress;
        Video = videoData;
        // VideoSetup's quality flag decides whether the high or low download URL is fetched; the
        // same uri is later used for the remote size check.
        uri = new Uri(VideoSetup.Instance.IsUsingHighQuality() ? videoData.Videos.DownloadHigh.Url : videoData.Videos.DownloadLow.Url);
        TargetPath = targetPath;
        FileName = targetFileName;

        behavior = mb;
        // The Task handle is kept so Abort can cancel the coroutine as well as the WebClient
        // transfer.
        behavior.StartCoroutineAsync(AsyncDownload(), out asyncTask);
    }

    public void Abort()
    {
        client.CancelAsync();
        asyncTask.Cancel();
    }

    private IEnumerator AsyncDownload()
    {
        // Yields once before any download work starts.
        yield return null;

        StartDownloadLarge(uri, Filesystem.Combine(TargetPath, FileName));
        RemoteLog.Log("Debug", TargetPath + "/" + FileName);
    }

    private void StartDownloadLarge(Uri download, string path)
    {
        client = new WebClient();
        client.DownloadProgressChanged += client_DownloadProgressChanged;
        client.DownloadFileCompleted += client_DownloadFileCompleted;

        // The lock file takes the target name without its extension plus ".lock", so "clip.mp4"
        // gets "clip.lock" in TargetPath. It marks the download as incomplete until the completion
        // handler removes it.
        string lockContent = "locked.";
        Filesystem.SaveText(ref lockContent, TargetPath, System.IO.Path.GetFileNameWithoutExtension(FileName) + ".lock", true);
        Debug.Log("downloading data");
        // State is set before the async call begins, so a fast completion is not overwritten.
        DownloadState = State.Downloading;
        client.DownloadFileAsync(download, path);
    }

    void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        DownloadState = State.Validating;
        bool shouldAbort = false;
        bool abortedByUser = false;
        if (e.Error == null)
        {
            // 98 marks the gap between a finished transfer (at most 95) and a verified file.
            Progress = 98.0f;
            // The remote size is requested again from the same uri and compared byte for byte with
            // the local file; a missing local file counts as 0 bytes.
            long fileSizeDownload = DownloadTools.GetFileSizeByte(uri);
            long fileSizeLocal = Filesystem.FileExists(Filesystem.Combine(TargetPath, FileName)) ? new System.IO.FileInfo(Filesystem.Combine(TargetPath, FileName)).Length : 0;

            if (fileSizeDownload == fileSizeLocal)
            {
                Progress = 100.0f;
                if (Filesystem.FileExists(TargetPath,System.IO.Path.GetFileNameWithoutExtension(FileName) + ".lock"))
                {
                    Filesystem.DeleteFile(TargetPath, System.IO.Path.GetFileNameWithoutExtension(FileName) + ".lock");
                }
                Debug.Log("Download completed, Verification completed.");
            }
            else if (e.Cancelled)
            {
                // Cancellation is only checked once the sizes differ. A cancel leaves shouldAbort
                // false, so the download ends as Finished after its files are deleted.
                Debug.LogWarning("DOWNLOAD CANCELLED by user!");
                shouldAbort = false;
                abortedByUser = true;
            }
            else
            {
                Debug.LogError("DOWNLOAD ERROR: FILESIZE DID NOT MATCH! Local: " + fileSizeLocal + " Online: " + fileSizeDownload);
                shouldAbort = true;
            }
        }
        else
        {
            Debug.LogException(e.Error);
            shouldAbort = true;
        }

        // Both a failure and a user cancel remove the lock file and the partial video, so no
        // half-written file stays in TargetPath.
        if (shouldAbort || abortedByUser)
        {
            Debug.Log("Cleaining Existing Files...");
            if (Filesystem.FileExists(TargetPath, System.IO.Path.GetFileNameWithoutExtension(FileName) + ".lock"))
            {
                Filesystem.DeleteFile(TargetPath, System.IO.Path.GetFileNameWithoutExtension(FileName) + ".lock");
            }
            if (Filesystem.FileExists(TargetPath, FileName))
            {
                Filesystem.DeleteFile(TargetPath, FileName);
            }
        }

        DownloadState = shouldAbort ? State.Error : State.Finished;
        // The client is disposed before onFinish runs.
        client.Dispose();

        if(onFinish != null) onFinish.Invoke(this);
    }

    void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
        double received = e.BytesReceived;
        double total = e.TotalBytesToReceive;
        // Scales to 95 rather than 100 to leave room for validation. For example, 50 of 200 bytes
        // gives 50/200*95 = 23.75, rounded to two decimals.
        double percentage = Math.Round(received / total * 95.0f, 2);
        Progress = (float)percentage;
        if(onProgress != null) onProgress.Invoke(this);
    }
}
