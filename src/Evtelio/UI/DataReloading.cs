/*
 * Shows a loading panel while the service proxy loads data. Show activates it and runs OnShow,
 * which fades it in and shows a random localized tip every three seconds. Once the proxy reports
 * loading ready, OnShow fades the panel out and raises DataReloadingFinished. A Show call made
 * before Start is held in showRequested and replayed by Start. When the device is offline, the
 * panel fades in with the connection message and stays open. The proxy's exhausted-iterations
 * event switches the text to a download failure message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evtelio.Services.GoogleAnalytics;
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Evtelio.UI
{
    public class DataReloading : MonoBehaviour
    {
        [NonSerialized]
        public EventHandler<EventArgs> DataReloadingFinished;

        [SerializeField]
        private Text HeadlineText;

        [SerializeField]
        private Text DescriptionText;

        [SerializeField]
        private GameObject LoadingIndicator;

        private UiGroupAnimator animator;

        private Coroutine textCoroutine;
        private Coroutine aniCoroutine;

        /// <summary>
        /// Until Start sets this, Show only records the request in showRequested instead of
        /// starting the fade.
        /// </summary>
        private bool initialized;

        private bool showRequested;


        private void Awake()
        {
            animator = GetComponent<UiGroupAnimator>();
        }

        private void Start()
        {
            initialized = true;

            if (showRequested)
            {
                aniCoroutine = StartCoroutine(OnShow());
            }

            HeadlineText.text = LocalizationSupport.GetString("wifiStateHead");

            // The handler is added to the proxy event here and removed when the panel is destroyed.
            EvtelioGame.Instance.ServiceProxy.OnRequestItterationsExhausted += OnLoadingErrorOccured;
        }

        private void OnDestroy()
        {
            EvtelioGame.Instance.ServiceProxy.OnRequestItterationsExhausted -= OnLoadingErrorOccured;
        }

        public void Show()
        {
            gameObject.SetActive(true);

            showRequested = true;
            if (!initialized)
            {
                return;
            }

            aniCoroutine = StartCoroutine(OnShow());
        }

        private IEnumerator OnShow()
        {
            if (NetworkHelper.IsOffline())
            {
                if (LoadingIndicator != null)
                {
                    LoadingIndicator.SetActive(false);
                }

                DescriptionText.text = LocalizationSupport.GetString("internetStateDesc");

                yield return animator.AnimateAsync(GetInTransition());

                // aniCoroutine is the coroutine running this OnShow, so stopping it ends the
                // offline path here, and neither Hide nor DataReloadingFinished follows.
                if (aniCoroutine != null)
                {
                    StopCoroutine(aniCoroutine);
                }
            }
            else
            {
                yield return animator.AnimateAsync(GetInTransition());

                textCoroutine = StartCoroutine(CycleText());

                // Tips stay for at least two seconds after the fade-in, even when the proxy is
                // already ready.
                yield return new WaitForSeconds(2f);

                yield return new WaitUntil(() => EvtelioGame.Instance.ServiceProxy.IsLoadingReady);

                Hide();

                if (DataReloadingFinished != null)
                {
                    DataReloadingFinished(this, new EventArgs());
                }
            }
        }

        public void Hide()
        {
            if (textCoroutine != null)
            {
                StopCoroutine(textCoroutine);
            }

            // The tip loop is stopped before fading so the text no longer changes; the object is
            // deactivated only after the 0.25 second fade-out.
            StartCoroutine(OnHide());
        }

        private IEnumerator OnHide()
        {
            yield return animator.AnimateAsync(GetOutTransition());
            gameObject.SetActive(false);
        }

        private IEnumerator CycleText()
        {
            // Unity's integer Random.Range excludes the upper bound, so the key is one of
            // preloadingDesc1 to preloadingDesc7.
            DescriptionText.text = LocalizationSupport.GetString("preloadingDesc" + Random.Range(1, 8));
            yield return new WaitForSeconds(3f);

            // Each pass starts a fresh coroutine and stores it, so textCoroutine names the latest
            // one and Hide or a load error can stop the loop.
            textCoroutine = StartCoroutine(CycleText());
        }

        /// <summary>
        /// The panel is not hidden here; the tip loop stops, the spinner hides and the failure text
        /// stays visible.
        /// </summary>
        public void OnLoadingErrorOccured(object sender, EventArgs args)
        {
            if (textCoroutine != null)
            {
                StopCoroutine(textCoroutine);
            }

            if (LoadingIndicator != null)
            {
                LoadingIndicator.SetActive(false);
            }

            DescriptionText.text = LocalizationSupport.GetString("downloadFailedDesc");

            Evtelio.Services.GoogleAnalytics.Event.PreloadAssetsFailed();
        }

        /// <summary>
        /// Position and scale start and end equal, so only alpha moves, 0 to 1 here and 1 to 0 in
        /// GetOutTransition, over 0.25 seconds.
        /// </summary>
        protected UiGroupAnimator.AnimationInfomation GetInTransition()
        {
            return new UiGroupAnimator.AnimationInfomation()
            {
                UseLocalPosition = false,
                StartPosition = transform.position,
                GoalPosition = transform.position,
                StartScale = Vector3.one,
                GoalScale = Vector3.one,
                Seconds = 0.25f,
                StartAlpha = 0f,
                GoalAlpha = 1f,
            };
        }

        protected UiGroupAnimator.AnimationInfomation GetOutTransition()
        {
            return new UiGroupAnimator.AnimationInfomation()
            {
                UseLocalPosition = false,
                StartPosition = transform.position,
                GoalPosition = transform.position,
                StartScale = Vector3.one,
                GoalScale = Vector3.one,
                Seconds = 0.25f,
                StartAlpha = 1f,
                GoalAlpha = 0f,
            };
        }
    }
}
