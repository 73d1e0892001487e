/*
 * Wraps the DataReloading panel in its own canvas. Start initializes once and replays a
 * StartPreloading call made before it. Init adapts the canvas to the camera type and subscribes to
 * the panel's finish, and ReloadingFinished is raised shortly after the panel reports completion.
 */
using System;
using UnityEngine;
using Evtelio.Utils;

namespace Evtelio.UI
{
    public class DataReloadingController : MonoBehaviour
    {
        private Canvas canvas;

        [SerializeField]
        private GameObject background;

        [SerializeField]
        private DataReloading reloader;

        private bool isInitialized;

        private bool delayedStart;

        [NonSerialized]
        public EventHandler<EventArgs> ReloadingFinished;

        private void Start()
        {
            if (!isInitialized)
            {
                Init();
            }

            if (delayedStart)
            {
                StartPreloading();
            }
        }

        public void StartPreloading()
        {
            if (isInitialized)
            {
                reloader.Show();
            }
            else
            {
                delayedStart = true;
            }
        }

        private void Init()
        {
            if (isInitialized)
            {
                throw new NotSupportedException("Already initialized introcontroller....");
            }

            canvas = GetComponent<Canvas>();

            // Without a canvas, isInitialized stays false, so StartPreloading keeps deferring and
            // the panel is never shown.
            if (canvas == null)
            {
                Debug.LogError("No canvas element for seperat intro found! Deactivate intro object.");
                gameObject.SetActive(false);
                return;
            }
            // Off the mono-screen camera the background is hidden; on it the canvas becomes a
            // screen-space overlay.
            if (lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
            {
                background.SetActive(false);
            }
            else
            {
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            }



            reloader.DataReloadingFinished = onReloadingFinished;
            isInitialized = true;
        }


        private void onReloadingFinished(object sender, EventArgs args)
        {
            // The event goes through Timer.Start with 0.275 seconds, slightly longer than the
            // panel's 0.25 second fade-out.
            StartCoroutine(Timer.Start(0.275f, () => {

                if (ReloadingFinished != null)
                {
                    ReloadingFinished(this, new EventArgs());
                }

            }));

        }

    }
}
