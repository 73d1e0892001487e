/*
 * Reusable modal popup. The caller fills in headline and description with SetText, creates up to
 * five buttons with SetButtons, picks a background sprite and sets a callback; Show then displays
 * it. Show and Hide either act at once or run a scale-and-fade coroutine through UiGroupAnimator,
 * stopping any running one first. A button click, the back button or the auto-close timer hides
 * the popup, and the click and timer paths also record the chosen button index. When an animated
 * hide finishes, the object is deactivated and the callback receives that index, then both are
 * cleared. Clicks are ignored while an animation runs.
 */
using System.Collections;
using Evtelio.Services.GoogleAnalytics;
using Evtelio.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
	/// <summary>
	/// Script for a popup dialog. This dialog was intended for a success or abort who what-kind-of quastion.
	/// However, it can also be used as a sample to develop other popups.
	/// </summary>
	public class PopupDialog : MonoBehaviour, IVRBackButtonInteraction
	{
		//The types of background image
		public enum BackgroundImgType
		{
			Transparent,
			Opaque
		};

		//Variables for HeadLine and Description Text
		[SerializeField] private Text Headline;
		[SerializeField] private Text Description;

		//The prefab for the buttons
		[SerializeField] private GameObject buttonPref;
		/// <summary>
		/// Receives the chosen button index. It is cleared after each animated close, so it must be
		/// set again for the next use.
		/// </summary>
		[SerializeField] private System.Action<int> callback;

		//Variables to set auto close behavour
		[SerializeField] public float InOutAnimationTime = 0.5f;
		[SerializeField] private float autoCloseTime = 3f;
		[SerializeField] public bool AutoClose = false;

		//The Buttongroup in witch the buttons will be placed
		[SerializeField] private HorizontalLayoutGroup buttongroup;

		//The default buttons 
		private GameObject[] buttons = new GameObject[5];
        /// <summary>
        /// Index passed to the callback when the popup closes by auto-close; the default 0 is the
        /// first button.
        /// </summary>
        [SerializeField] public int AutoClickButton = 0;

		//UiGroupAnimator component used for in- and out-animations.
		[SerializeField] private UiGroupAnimator groupAnimator;
		private Coroutine inOutCoroutine;
		/// <summary>
		/// True while an in or out coroutine is running. The auto-close timer reads it and does not
		/// close if an animation is in progress when it fires.
		/// </summary>
		private bool coroutineBreak;
		/// <summary>
		/// One-time overrides for the in and out animations. Both are cleared after the out
		/// animation finishes, so a later Show without them uses the default scale-and-fade.
		/// </summary>
		private UiGroupAnimator.AnimationInfomation? overwriteInAnimation;
		private UiGroupAnimator.AnimationInfomation? overwriteOutAnimation;

		private bool is_animating = false;
		private bool is_open = false;

	    /// <summary>
	    /// Index of the button that caused the current hide. The value -1 means none, and then the
	    /// callback is not called, as with a back-button close.
	    /// </summary>
	    private int buttonInteractionIndex = -1;

		//The Image linked to a enum
		[SerializeField] private Image backgroundImg;
		[Header("Background Images")]
		[SerializeField] private Sprite transparentBgImg;
		[SerializeField] private Sprite opaqueBgImg;

		/// <summary>
		/// When set, this delegate is called when the Hide animation starts. True indicates, that it was animated
		/// </summary>
		public System.Action<bool> HideStartedCallback { get; set; }

		public bool IsOpen
		{
			get { return is_open; }
		}

		void Awake()
		{
            //Check if all UI Element are given
			if (buttonPref == null)
				throw new System.MissingFieldException(
					"Button prefab is empty. Please drag a button to the " + GetType() + " prefab.");
			if (buttongroup == null)
				throw new System.MissingFieldException(
					"Button group gameobject is empty. Please drag a gameobject with the button layout into the " +
					GetType() + " field.");
		}

        //Show normaly
        public void Show(bool animated)
		{
			// Show never activates the GameObject itself. With animated false or no animator
			// assigned, it only sets the open flag.
			is_open = true;
			is_animating = animated;

			if (animated && groupAnimator)
			{
				if (inOutCoroutine != null)
					StopCoroutine(inOutCoroutine);

				inOutCoroutine = StartCoroutine(StartInAnimation());
			}
		}
		/// <summary>
        /// Show the popup with a overwriten animaion
		/// </summary>
		public void Show(UiGroupAnimator.AnimationInfomation inAnim, UiGroupAnimator.AnimationInfomation outAnim)
		{
			overwriteInAnimation = inAnim;
			overwriteOutAnimation = outAnim;
			Show(true);
		}

        //Hide normaly
		public void Hide(bool animated)
		{
			is_animating = animated;

			// Called on every Hide, animated or not, before the hide itself proceeds.
			if (HideStartedCallback != null)
				HideStartedCallback(animated);

			if (animated && groupAnimator)
			{
				if (inOutCoroutine != null)
					StopCoroutine(inOutCoroutine);

				inOutCoroutine = StartCoroutine(StartOutAnimation());
			}
			else
			{
				// An immediate hide deactivates at once. It neither invokes the callback nor
				// clears the animation overrides; both happen only after an animated hide.
				is_open = false;
				gameObject.SetActive(false);
			}
		}

		/// <summary>
        /// Hide the popup with a overwriten hide animation
		/// </summary>
		public void Hide(UiGroupAnimator.AnimationInfomation outAnim)
		{
			overwriteOutAnimation = outAnim;
			Hide(true);
		}

		/// <summary>
		/// Set the text of the Popup.
		/// </summary>
		public void SetText(string text, string description)
		{
			Headline.text = text;
			Description.text = description;
		}

		/// <summary>
		/// Creates the clickable buttons. Amout of buttons is set by count of string
		/// </summary>
		public void SetButtons(string[] buttonTexts)
		{
			if (buttongroup == null)
				return;

			// Walks all five slots. Slots below the text count reuse an existing button or create
			// one from the prefab, and the remaining slots are destroyed. Example: three texts and
			// then one text leave slot 0 relabeled and slots 1 and 2 destroyed. Texts beyond the
			// fifth are ignored.
			for (int i = 0; i < buttons.Length; i++)
			{
				if (i < buttonTexts.Length)
				{
					// The click listener captures this per-iteration copy instead of the shared
					// loop variable, so each button reports its own slot index.
					var buttonID = i;

					var btn = buttons[buttonID];
					if (btn == null) // create button if it does not already exist
					{
						btn = Instantiate(buttonPref, buttongroup.transform, false);
						// The listener is added only when the button is created, so a reused
						// button keeps exactly one listener.
						btn.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => OnButtonClicked(buttonID));
					}
					btn.GetComponentInChildren<Text>().text = buttonTexts[buttonID];

					buttons[buttonID] = btn;
				}
				else // remove old button
				{
					Destroy(buttons[i]);
					buttons[i] = null;
				}
			}

			// Buttons may have been added or removed, so the horizontal group is marked to lay
			// them out again.
			LayoutRebuilder.MarkLayoutForRebuild(buttongroup.transform as RectTransform);
		}

		/// <summary>
		/// Sets the background image of the popup.
		/// </summary>
		public void SetBackgroundImage(BackgroundImgType type)
		{
			switch (type)
			{
				case BackgroundImgType.Transparent:
					backgroundImg.sprite = transparentBgImg;
					break;
				case BackgroundImgType.Opaque:
					backgroundImg.sprite = opaqueBgImg;
					break;
				default:
					Debug.LogError("Haendling for the requestet BackgroundImgType '" + type +
					               "' is not defined.");
					break;
			}
		}

		public void SetCallback(System.Action<int> callback)
		{
			this.callback = callback;
		}

		/// <summary>
		/// Closes the popup as if the auto click button was clicked.
		/// </summary>
		public void OnAutoClose()
		{
			// Uses AutoClickButton as the chosen index. It clears AutoClose so the next Show does
			// not auto-close unless the flag is set again.
			buttonInteractionIndex = AutoClickButton;
			AutoClose = false;
			Hide(true);
		}

        //The in animation
		private IEnumerator StartInAnimation()
		{
			coroutineBreak = true;

			if (overwriteInAnimation.HasValue)
			{
				yield return groupAnimator.AnimateAsync(overwriteInAnimation.Value);
			}
			else
			{
				// Default in animation: stays in place and grows from zero scale and alpha to full
				// over InOutAnimationTime seconds.
				var currentAnimation = new UiGroupAnimator.AnimationInfomation()
				{
					UseLocalPosition = false,
					StartPosition = groupAnimator.transform.position,
					GoalPosition = groupAnimator.transform.position,
					StartScale = Vector3.zero,
					GoalScale = Vector3.one,
					StartAlpha = 0f,
					GoalAlpha = 1f,
					Seconds = InOutAnimationTime,
				};
				yield return groupAnimator.AnimateAsync(currentAnimation);
			}

			OnInAnimationFinished();
			coroutineBreak = false;
		}

        //The out animation
		private IEnumerator StartOutAnimation()
		{
			coroutineBreak = true;

			if (overwriteOutAnimation.HasValue)
			{
				yield return groupAnimator.AnimateAsync(overwriteOutAnimation.Value);
			}
			else
			{
				var currentAnimation = new UiGroupAnimator.AnimationInfomation()
				{
					UseLocalPosition = false,
					StartPosition = groupAnimator.transform.position,
					GoalPosition = groupAnimator.transform.position,
					StartScale = Vector3.one,
					GoalScale = Vector3.zero,
					StartAlpha = 1f,
					GoalAlpha = 0f,
					Seconds = InOutAnimationTime,
				};
				yield return groupAnimator.AnimateAsync(currentAnimation);
			}

			OnOutAnimationFinished();
			coroutineBreak = false;
		}
		
        //Executed after in animation
		private void OnInAnimationFinished()
		{
			is_animating = false;

			// Auto-close is only armed once the in animation ends. When the timer fires, the popup
			// closes only if it is still open and no in or out animation is running, so a manual
			// close in the meantime cancels it.
			if (AutoClose)
				StartCoroutine(Timer.StartRealtime(autoCloseTime, () =>
				{
					if (is_open && !coroutineBreak)
					{
						OnAutoClose();
					}
				}));
		}

        //Executed after out animation
		private void OnOutAnimationFinished()
		{
			is_animating = false;
			is_open = false;

			gameObject.SetActive(false);
			overwriteInAnimation = null;
			overwriteOutAnimation = null;

			// Callback and index are copied to locals and reset before the call. This way, a
			// callback that reopens the popup with a new callback does not have that callback
			// wiped or fired again afterwards.
			var handledCallback = callback;
			callback = null;
			var handledIndex = buttonInteractionIndex;
			buttonInteractionIndex = -1;
            if (handledCallback != null && handledIndex >= 0) 
                handledCallback(handledIndex);
		}

		//Executed after a button in the popup dialog
		public void OnButtonClicked(int buttonId)
		{
		    // Clicks during an in or out animation are ignored, so a double tap cannot start a
		    // second hide or change the chosen index.
		    if (is_animating)
		    {
		        return;
		    }
			UiSFX.Instance.Click();

			buttonInteractionIndex = buttonId;
			AutoClose = false;
			Hide(true);
		}

		public void OnVRBackButtonInteractionDetected()
		{
		    // Back closes without setting a button index. The callback then sees -1 and is not
		    // invoked.
		    if (is_animating)
		    {
		        return;
		    }
			UiSFX.Instance.Click();

			// hides the popup
			Hide(true);
		}
	}
}
