/*
 * Runs a sequence of intro screens. Init keeps the serialized screens that suit the current camera
 * type and tablet state, and wires each kept screen's ready event back here. StartIntro shows the
 * current screen, or is held until Start when called earlier. When a screen reports ready, it is
 * hidden and the next one is shown; after the last one, IntroFinished is raised through a timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Evtelio.Utils;

namespace Evtelio.UI
{
    public class IntroController : MonoBehaviour
    {
        public int CurrendIntroScreenIndex { get; private set; }

        private Canvas canvas;

        [SerializeField]
        private GameObject background;

        [SerializeField]
        private IntroScreen[] screens;

        /// <summary>
        /// Filtered subset of screens in display order; CurrendIntroScreenIndex indexes this list,
        /// not screens.
        /// </summary>
        private List<IntroScreen> usedScreens;

        private bool isInitialized;

        private bool delayedStart;

        [NonSerialized]
        public EventHandler<EventArgs> IntroFinished;

        private void Start()
        {
            if (!isInitialized)
            {
                Init();
            }

            if (delayedStart)
            {
                StartIntro();
            }
        }

        public void StartIntro()
        {
            if (isInitialized)
            {
                foreach (var screen in screens)
                {
                    screen.gameObject.SetActive(false);
                }
                // usedScreens needs at least one entry here, because index 0 is read on the first
                // start.
                usedScreens[CurrendIntroScreenIndex].Show();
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

            // Without a canvas, isInitialized stays false and usedScreens stays null, so
            // StartIntro only ever defers.
            if (canvas == null)
            {
                Debug.LogError("No canvas element for seperat intro found! Deactivate intro object.");
                gameObject.SetActive(false);
                return;
            }
            if (lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
            {
                background.SetActive(false);
            }
            else
            {
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            }

            

            this.usedScreens = new List<IntroScreen>();

            foreach (var screen in screens)
            {
                screen.gameObject.SetActive(false);
                // Screens not available in VR are dropped unless the mono-screen camera is active,
                // Daydream-only screens need the Daydream camera, and DisableOnTablet screens are
                // dropped on tablets.
                if (!screen.AvailableInVR && lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
                {
                    continue;
                }

                if (screen.AvailableOnlyDaydream && lanroLia_CameraManager.CurrentDeviceUSED != lanroLia_CameraManager.SupportedCameraTypes.Daydream)
                {
                    continue;
                }
				
                if (screen.DisableOnTablet && EvtelioGame.Instance.IsTablet)
                { 
                    continue;
                }

                this.usedScreens.Add(screen);

                // The handler replaces any earlier one, and screens that were left out are not
                // wired at all.
                screen.ScreenReadyEvent = this.onIntroScreenFinished; // add delegate to event...:
            }

            CurrendIntroScreenIndex = 0;

            isInitialized = true;
        }


        private void onIntroScreenFinished(object sender, EventArgs args)
        {
            this.usedScreens[CurrendIntroScreenIndex]
                .Hide();

            // With three used screens, a ready signal from index 0 shows index 1, from 1 shows 2,
            // and from 2, equal to Count - 1, ends the sequence.
            if (CurrendIntroScreenIndex != this.usedScreens.Count - 1)
            {
                CurrendIntroScreenIndex++;
                this.usedScreens[CurrendIntroScreenIndex]
                    .Show();
            }
            else // this was the last intro screen. so notify after a short delay...:
            {
                StartCoroutine(Timer.Start(0.25f, () => {

                    if (IntroFinished != null)
                    {
                        IntroFinished(this, new EventArgs());
                    }

                }));
            }
        }
    }
}
