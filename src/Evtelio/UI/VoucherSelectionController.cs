/*
 * Lists bought vouchers in pages and opens the voucher detail screen for a tapped one, ignoring
 * clicks while any assigned animator runs. The paging buttons forward to the VideoPager on the
 * same GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Services.VO;

namespace Evtelio.UI
{
	public class VoucherSelectionController : ViewController
	{
		VideoPager pager;

		[SerializeField]
		private List<UiGroupAnimator> animators = new List<UiGroupAnimator>();

		// Initialization
		void Start ()
		{
			pager = GetComponent <VideoPager> ();
		}

		public override void OnViewObjClick (object sender, ViewObjClickEventArgs args)
		{
			if (animators.Any (x => x.isAnimating)) {
				return;
			}

			UiSFX.Instance.Click ();
			DataTransferController.Instance.nextView = MenuSwitcher.Screen.VoucherDetail;
			// Selecting the voucher before switching lets the detail screen read it.
			VoucherSetup.Instance.SelectVoucher(args.Data as VoucherVO);
			MenuSwitcher.Instance.SwitchMenu (MenuSwitcher.Screen.VoucherDetail);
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
