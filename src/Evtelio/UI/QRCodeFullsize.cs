/*
 * Full-screen view of a QR code texture, with the same show and hide flow as the popup dialog.
 * Show records a callback and, when animated, runs a scale-and-fade in coroutine through
 * UiGroupAnimator; Hide runs the matching out coroutine or deactivates at once. Setting Content
 * turns the texture into a sprite on the image. One Show overload takes a position, grows the view
 * out of that point and shrinks it back into it, then restores the original position after
 * closing. The close button and the back button both hide and are ignored while animating. The
 * callback runs only after an animated hide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    public class QRCodeFullsize : MonoBehaviour, IVRBackButtonInteraction
    {
        //Sets the button for closing
        [SerializeField] private Button CloseButton;

        //the Image in wich the code shows
        [SerializeField] private Image QRCodeImage;

        //Reference of the QR code 
        [SerializeField] private Texture2D content;

        //variables for animations
        [SerializeField] public float InOutAnimationTime = 0.5f;
        /// <summary>
        /// Invoked without arguments after an animated close, then cleared.
        /// </summary>
        [SerializeField] private System.Action callback;

        //Animatior component
        [SerializeField] private UiGroupAnimator groupAnimator;

        //Couroutine used for in- and out-animations.
        private Coroutine inOutCoroutine;
        private bool coroutineBreak = false;
        private UiGroupAnimator.AnimationInfomation? overwriteInAnimation;
        private UiGroupAnimator.AnimationInfomation? overwriteOutAnimation;

        private bool is_animating;
        private bool is_open;

        //Renders content to the image
        public Texture2D Content
        {
            get { return content; }
            set
            {
                content = value;
                // The sprite covers the whole texture, with its pivot at the bottom-left and one
                // pixel per unit; a 256 by 256 texture gives a 256 by 256 unit sprite. A null
                // texture throws when its width is read.
                QRCodeImage.sprite = Sprite.Create(content, new Rect(0, 0, content.width, content.height), new Vector2(0, 0), 1);
            }
        }

        /// <summary>
        /// When set, this delegate is called when the Hide animation starts. True indicates, that it was animated
        /// </summary>
        public System.Action<bool> HideStartedCallback { get; set; }

        public bool IsOpen
        {
            get { return is_open; }
        }

        /// <summary>
        /// Shows the QR Code without or with animation 
        /// </summary>
        public void Show(bool animated, System.Action responseAction)
        {
            // Like the popup, Show only sets state and does not activate the GameObject. Each call
            // replaces the stored callback.
            is_open = true;
            callback = responseAction;
            is_animating = animated && groupAnimator;

            if (animated && groupAnimator)
            {
                if (inOutCoroutine != null)
                    StopCoroutine(inOutCoroutine);

                inOutCoroutine = StartCoroutine(StartInAnimation());
            }
        }

        /// <summary>
        /// Shows the QR Code with overwriten animations
        /// </summary>
        public void Show(System.Action responseAction, UiGroupAnimator.AnimationInfomation inAnim,
            UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteInAnimation = inAnim;
            overwriteOutAnimation = outAnim;
            Show(true, responseAction);
        }
 
        /// <summary>
        /// Shows the QR Code with overwriten animations
        /// </summary>
        public void Show(Vector3 pos, System.Action responseAction)
        {
            // The current position is captured first so it can be restored. The in animation moves
            // from pos to this position while growing, and the out animation moves from it back to
            // pos while shrinking.
            var startPos = groupAnimator.transform.position;

            var inAnimation = new UiGroupAnimator.AnimationInfomation()
            {
                UseLocalPosition = false,
                StartPosition = pos,
                GoalPosition = groupAnimator.transform.position,
                StartScale = Vector3.zero,
                GoalScale = Vector3.one,
                StartAlpha = 0f,
                GoalAlpha = 1f,
                Seconds = InOutAnimationTime
            };

            var outAnimation = new UiGroupAnimator.AnimationInfomation()
            {
                UseLocalPosition = false,
                StartPosition = startPos, 
                GoalPosition = pos,
                StartScale = Vector3.one,
                GoalScale = Vector3.zero,
                StartAlpha = 1f,
                GoalAlpha = 0f,
                Seconds = InOutAnimationTime
            };
  
            overwriteInAnimation = inAnimation;
            overwriteOutAnimation = outAnimation;
            // The wrapper resets the position first, because the out animation leaves the view at
            // pos. It then calls the caller's action, if one was given.
            Show(true, () =>
            {
                //reset transform
                groupAnimator.transform.position = startPos;
                if (responseAction != null)
                    responseAction();
            });
        }

        public void Hide(bool animated)
        {
            is_animating = animated;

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
                // An immediate hide clears the overrides but does not invoke the callback, so the
                // position reset from the position-based Show is not run on this path.
                is_open = false;
                gameObject.SetActive(false);
                overwriteInAnimation = null;
                overwriteOutAnimation = null;
            }
        }

        public void Hide(UiGroupAnimator.AnimationInfomation outAnim)
        {
            overwriteOutAnimation = outAnim;
            Hide(true);
        }

        #region PRIVATE

        /// <summary>
        /// Animation clip of Show QR-Code Full Size
        /// </summary>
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

        /// <summary>
        /// Animation clip of Hide QR-Code Full Size
        /// </summary>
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
                    GoalAlpha = 0.0f,
                    Seconds = InOutAnimationTime,
                };
                yield return groupAnimator.AnimateAsync(currentAnimation);
            }

            OnOutAnimationFinished();
            coroutineBreak = false;
        }

        /// <summary>
        /// Ready showing QR-Code
        /// </summary>
        private void OnInAnimationFinished()
        {
            // Only clears the animating flag; this view has no auto-close.
            is_animating = false;
        }

        /// <summary>
        /// Ready hiding QR-Code, sets empty values and handled results of callback. 
        /// </summary>
        private void OnOutAnimationFinished()
        {
            is_open = false;
            is_animating = false;

            gameObject.SetActive(false);
            overwriteInAnimation = null;
            overwriteOutAnimation = null;

            // The callback is cleared before it is invoked, so a callback that shows the view
            // again keeps its new callback.
            var handledCallback = callback;
            callback = null;
            if (handledCallback != null)
                handledCallback();
        }

        #endregion

        #region CLICK

        /// <summary>
        /// Close button for QR-Code Full Size clicked
        /// </summary>
        public void OnButtonClicked()
        {
            // Ignored during an in or out animation, so repeated taps cannot restart the hide.
            if (is_animating)
            {
                return;
            }
            UiSFX.Instance.Click();
            Hide(true);
        }

        public void OnVRBackButtonInteractionDetected()
        {
            if (is_animating)
            {
                return;
            }
            UiSFX.Instance.Click();
            Hide(true);
        }

        #endregion
    }
}
