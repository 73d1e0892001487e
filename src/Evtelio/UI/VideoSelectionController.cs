/*
 * Lists ride videos in pages and opens the detail screen for a tapped one. A click plays the
 * sound, stores VideoDetail as the next view, selects the product in VideoSetup and switches the
 * menu. The paging buttons forward to the VideoPager found on the same GameObject in Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Services.VO;

namespace Evtelio.UI
{
	public class VideoSelectionController : ViewController
	{
		VideoPager pager;

		[SerializeField]
		private List<UiGroupAnimator> animators = new List<UiGroupAnimator> ();

		// Initialization
		void Start ()
		{
			pager = GetComponent <VideoPager> ();
		}

		protected override void OnEnable ()
		{
			base.OnEnable ();

			// Show message if app executed by push notification
			if (EvtelioGame.HasNewDataReceivedByPush) {
				StartCoroutine (MenuSwitcher.Instance.ShowNewDataReceivedDialogDelayed ());
			}
		}

		public override void OnViewObjClick (object sender, ViewObjClickEventArgs args)
		{
			// Clicks are dropped while any assigned group animator is still animating.
			if (animators.Any (x => x.isAnimating)) {
				return;
			}

			UiSFX.Instance.Click ();

			DataTransferController.Instance.nextView = MenuSwitcher.Screen.VideoDetail;
			// The data is cast with as, so a non-product object arrives as null.
			VideoSetup.Instance.SelectVideo(args.Data as ProductVO, false);
			MenuSwitcher.Instance.SwitchMenu (MenuSwitcher.Screen.VideoDetail);
		}

		public void OnPageLeftButtonClicked ()
		{
			UiSFX.Instance.Click ();
			pager.LastPage ();
		}

		public void OnPageRightButtonClicked ()
		{
			UiSFX.Instance.Click ();
			pager.NextPage ();
		}
	}
}
