/*
 * Loading intro shown while the service proxy loads content. A show request may arrive before
 * Start, so whichever of ShowInternal and Start runs second starts the show coroutine. When
 * online, the intro animates in, shows a random loading text every three seconds, and reports the
 * screen ready once loading is done. When offline, it shows the no-internet text instead. A
 * load-failure event stops the text cycle and shows a failure message.
 */
using System;
using Evtelio.Services.GoogleAnalytics;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
	public class PreloadingIntro : IntroScreen
	{
		private UiGroupAnimator animator;
		private Coroutine textCoroutine;
		private Coroutine aniCoroutine;

		private bool initialized = false;
		private bool showRequested = false;
		/// <summary>
		/// The intro is skipped whenever loading has already finished.
		/// </summary>
		public override bool DontShowAndSkip { get { return EvtelioGame.Instance.ServiceProxy.IsLoadingReady; } }
		
		[SerializeField] private Text HeadlineText;
		[SerializeField] private Text DescriptionText;
		[SerializeField] private GameObject LoadingIndicator;

		void Awake()
		{
			animator = GetComponent<UiGroupAnimator>();
		}

		void Start()
		{
			initialized = true;

			if (showRequested)
				aniCoroutine = StartCoroutine(OnShow());

			HeadlineText.text = LocalizationSupport.GetString("wifiStateHead");

			EvtelioGame.Instance.ServiceProxy.OnRequestItterationsExhausted += OnLoadingErrorOccured;
		}

		public override void ShowInternal()
		{
			base.ShowInternal();
            showRequested = true;

			if (initialized)
				aniCoroutine = StartCoroutine(OnShow());
		}

		private System.Collections.IEnumerator OnShow()
		{
            //Check if the network is offline
			if (Evtelio.Utils.NetworkHelper.IsOffline())
			{
				if (LoadingIndicator != null)
					LoadingIndicator.SetActive(false);

				DescriptionText.text = LocalizationSupport.GetString("internetStateDesc");

				yield return animator.AnimateAsync(GetInTransition());
			    if (aniCoroutine != null)
			        StopCoroutine(aniCoroutine);
				yield break;
			}

			//show intro animation
			yield return animator.AnimateAsync(GetInTransition());

            //Show the loading animation
			textCoroutine = StartCoroutine(CycleText());

			// WaitUntil checks the flag once per frame. The offline branch ends before this point,
			// so ScreenIsReady is not called on that path.
			yield return new WaitUntil(() => EvtelioGame.Instance.ServiceProxy.IsLoadingReady);

            //First Screen is Ready
			ScreenIsReady();
		}

        //Stop the show animation and start out animation
		public override void HideInternal()
		{
			if (textCoroutine != null)
				StopCoroutine(textCoroutine);

			StartCoroutine(OnHide());
		}

        //The out animation
		private System.Collections.IEnumerator OnHide()
		{
			yield return animator.AnimateAsync(GetOutTransition());
			gameObject.SetActive(false);
		}

        //Cycle trough all Loading texts
		private System.Collections.IEnumerator CycleText()
		{
			// Random.Range with int arguments excludes the upper bound, so the key is one of
			// preloadingDesc1 to preloadingDesc7.
			DescriptionText.text = LocalizationSupport.GetString("preloadingDesc" + UnityEngine.Random.Range(1, 8));
			yield return new WaitForSeconds(3f);
			// Each pass stores the newly started coroutine, so HideInternal and the error handler
			// stop the latest one.
			textCoroutine = StartCoroutine(CycleText());
		}

        //Show the error for a crashed load
        public void OnLoadingErrorOccured(object sender, EventArgs args)
		{
			if (textCoroutine != null)
				StopCoroutine(textCoroutine);

			if (LoadingIndicator != null)
				LoadingIndicator.SetActive(false);

			DescriptionText.text = LocalizationSupport.GetString("downloadFailedDesc");

			Evtelio.Services.GoogleAnalytics.Event.PreloadAssetsFailed();
		}
	}
}
