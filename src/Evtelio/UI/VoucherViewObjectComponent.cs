/*
 * Fills one tile of the voucher list from a VoucherVO: overview image, title, purchase time and
 * ticket id. Awake throws MissingFieldException for any unset Inspector reference. Data that is
 * not a voucher leaves the tile unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Services.VO;
using Services;

///<summary>
/// The Voucher Selection Content
/// </summary>
namespace Evtelio.UI
{
	public class VoucherViewObjectComponent : BaseViewObject
	{
		[SerializeField]
		Image contentImg;

		[SerializeField]
		Text title;
		 
		[SerializeField]
		Text date;
		 
		[SerializeField]
		Text purchaseId;

		[NonSerialized]
		lanroLia_VideoObjectClick videoObjClick;

		public void Awake ()
		{
			videoObjClick = GetComponent<lanroLia_VideoObjectClick> ();
			if (contentImg == null) {
				throw new System.MissingFieldException ("VoucherViewObjectComponent", "contentImg");
			}
			if (title == null) {
				throw new System.MissingFieldException ("VoucherViewObjectComponent", "title");
			}
			if (date == null) {
				throw new System.MissingFieldException ("VoucherViewObjectComponent", "date");
			}
			if (purchaseId == null) {
				throw new System.MissingFieldException ("VoucherViewObjectComponent", "purchaseId");
			}
		}

		protected override void OnDataChanged ()
		{
			var voucher = TryGetDataAs<VoucherVO> ();
			if (voucher == null) {
				return;
			}
			ImageLoader.GetImage (voucher.Images.Overview, result => contentImg.sprite = result.AsSprite ());
			// Every voucher tile shows the same localized header.
			title.text = LocalizationSupport.GetString ("overviewShowHead");
			// ToLocalTime converts the stored time. The g format gives the culture's short date
			// followed by hours and minutes.
			date.text = voucher.BoughtAt.ToLocalTime().ToString("g");
			purchaseId.text = voucher.TicketId;
			if (videoObjClick != null) {
				videoObjClick.videoInfo = voucher;
			}
		}

		public void AssignSwipeControl (lanroLia_SwipeToSelect swipControl)
		{
			if (videoObjClick != null) {
				videoObjClick.assignSwipeControl = swipControl;
			}
		}
	}
}
