/*
 * Base for one intro screen: the controller calls Show, the subclass calls ScreenIsReady when
 * done, and the controller then calls Hide. A subclass whose DontShowAndSkip is true is never
 * shown. Show marks it skipped and reports ready at once, so IntroController moves on within that
 * same call, and Hide then only deactivates it. ShowInternal and HideInternal default to plain
 * activation and can be overridden, for example to fade with the alpha transitions below.
 */
using System;
using UnityEngine;

namespace Evtelio.UI
{
    public abstract class IntroScreen : MonoBehaviour
    {
        [NonSerialized]
        public EventHandler<EventArgs> ScreenReadyEvent;

        [SerializeField]
        [Tooltip("Should display this screen into VR mode.")]
        public bool AvailableInVR = true;

        [SerializeField]
        [Tooltip("Should display this screen into Daydream mode. Only used if AvailableInVR=true")]
        public bool AvailableOnlyDaydream;

        [SerializeField]
        [Tooltip("Should display this screen into tablet mode.")]
        public bool DisableOnTablet;

        public virtual bool DontShowAndSkip
        {
            get { return false; }
        }

        /// <summary>
        /// Once set, this is never cleared, so every later Hide on this instance bypasses
        /// HideInternal.
        /// </summary>
        private bool skippedInternal;

        #region Functions

        public void Show()
        {
            if (!DontShowAndSkip)
            {
                ShowInternal();
            }
            else
            {
                Debug.Log("Skipping introscreen");
                skippedInternal = true;
                ScreenIsReady();
            }
        }

        public virtual void ShowInternal()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (!skippedInternal)
            {
                HideInternal();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public virtual void HideInternal()
        {
            gameObject.SetActive(false);
        }

        public void ScreenIsReady()
        {
            // Holds a single delegate assigned by the controller; with none assigned, readiness
            // reaches no one.
            if (ScreenReadyEvent != null)
            {
                ScreenReadyEvent(this, new EventArgs());
            }
        }

        #endregion

        /// <summary>
        /// Both transitions keep position and scale fixed and move only alpha, 0 to 1 in and 1 to 0
        /// out, over 0.25 seconds.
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
