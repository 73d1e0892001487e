/*
 * Base for screen controllers. It logs a Google Analytics screen view under screenName on every
 * enable. Both the on-screen and the VR back button play a click and call
 * OnBackButtonInteractionDetected, which by default switches to the previous view.
 */
using System;
using UnityEngine;
using Services.VO;
using Evtelio.Services;

namespace Evtelio.UI
{
	public class ViewController : MonoBehaviour, IVRBackButtonInteraction
	{
		[SerializeField]
		protected string screenName = "<screenName>";

		[NonSerialized]
		GoogleAnalytics analytics;

		protected virtual void Awake ()
		{
			// If the game instance does not exist yet, analytics stays null and no screens are
			// logged.
			if (EvtelioGame.Instance != null) {
				analytics = EvtelioGame.Instance.Analytics;
			}
		}

		protected virtual void OnEnable ()
		{
			if (analytics != null) {
				analytics.LogScreen (new AppViewHitBuilder ()
					.SetScreenName (screenName));
			}
		}

		// Overridden by controllers whose views spawn clickable objects
		public virtual void OnViewObjClick (object sender, ViewObjClickEventArgs args)
		{
		}

		// Called by the back button
		public void OnBackButtonClicked ()
		{
			UiSFX.Instance.Click ();
			OnBackButtonInteractionDetected ();
		}

		/// <summary>
		/// Generalizes the reaction for a back button interaction
		/// </summary>
		protected virtual void OnBackButtonInteractionDetected ()
		{
			MenuSwitcher.Instance.SwitchViewBack ();
		}

		public void OnVRBackButtonInteractionDetected ()
		{
			UiSFX.Instance.Click ();
			OnBackButtonInteractionDetected ();
		}
	}
}
