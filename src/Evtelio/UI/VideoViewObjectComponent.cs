/*
 * Fills one tile of the video list from a ProductVO: overview image, lock state, rating stars and
 * count, animated-content label and park logo. Awake checks the Inspector references and the click
 * component on the same GameObject, and throws if one is missing. OnDataChanged redraws the tile
 * whenever new data arrives, setting both images from ImageLoader callbacks. AssignSwipeControl
 * passes a swipe control on to the click component.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Services;
using Services.VO;

///<summary>
/// The Video Selection Content
/// </summary>
namespace Evtelio.UI
{
	public class VideoViewObjectComponent : BaseViewObject
	{
		[SerializeField]
		Image contentImg;

		[SerializeField]
		Image parkLogoImg;

		[SerializeField]
		Image lockImg;

		[SerializeField]
		Image unlockImg;

		[SerializeField]
		Text ratingUserCountTxt;

		[SerializeField]
		Image[] starRating;

		[SerializeField]
		Sprite ratingStarEmpty;

		[SerializeField]
		Sprite ratingStarFull;

		[SerializeField]
		Text isAnimatetTxt;

		[NonSerialized]
		lanroLia_VideoObjectClick videoObjClick;

		/// <summary>
		/// The label is localized once here because it does not vary per product.
		/// </summary>
		public void Awake ()
		{
			if (contentImg == null) {
				throw new System.NullReferenceException ("Content Img property is empty. Please drag the content image to the " + GetType () + " prefab.");
			}
			if (parkLogoImg == null) {
				throw new System.NullReferenceException ("Park Logo Img property is empty. Please drag the park logo image to the " + GetType () + " prefab.");
			}
			if (lockImg == null) {
				throw new System.NullReferenceException ("Lock Img property is empty. Please drag the lock image to the " + GetType () + " prefab.");
			}
			if (ratingUserCountTxt == null) {
				throw new System.NullReferenceException ("Rating User Count Txt property is empty. Please drag the user count text to the " + GetType () + " prefab.");
			}
			if (isAnimatetTxt == null) {
				throw new System.NullReferenceException ("Rating User Count Txt property is empty. Please drag the user count text to the " + GetType () + " prefab.");
			}
			if (starRating.Length == 0) {
				throw new System.NullReferenceException ("Star Rating property has no entries. Please drag the stars images in to the List of the " + GetType () + " prefab.");
			}
			videoObjClick = GetComponent<lanroLia_VideoObjectClick> ();
			if (videoObjClick == null) {
				throw new System.NullReferenceException ("No lanroLia_VideoObjectClick found on this GameObject. Click dosen't work!");
			}
			isAnimatetTxt.text = LocalizationSupport.GetString("videoAnimatedContent");
		}

		protected override void OnDataChanged ()
		{
			// Any data that is not a product leaves the tile unchanged.
			var product = TryGetDataAs <ProductVO> ();
			if (product == null) {
				return;
			}

			ImageLoader.GetImage (product.Images.Overview, result => contentImg.sprite = result.AsSprite ());

			// A product without store bundle ids shows neither the lock nor the unlock icon. With
			// ids, it counts as unlocked only when the purchaser is initialized, lists the store
			// id, and the product has a receipt or the id appears among the bonus products. An
			// empty id or any failed check shows the lock.
			bool hasStoreAccount = product.StoreBundleIDs != null;
			// Hide lock if this video doesn't need to be unlocked
			bool isProductUnlocked = true;
			if (hasStoreAccount) {
				string storeBundleId = DataVOUtils.GetStoreIdentifierFromProduct (product);
				if (!String.IsNullOrEmpty(storeBundleId) && EvtelioGame.Instance.Purchaser.IsInitialized() && EvtelioGame.Instance.Purchaser.ProductList.ContainsKey (storeBundleId)) {
					isProductUnlocked = EvtelioGame.Instance.Purchaser.ProductList [storeBundleId].HasReceipt || EvtelioGame.Instance.Purchaser.BonusProductList.Any(x => x.StoreBundleId == storeBundleId);
				}
				else {
					isProductUnlocked = false;
				}
			} else {
				isProductUnlocked = true;
			}
			lockImg.gameObject.SetActive (hasStoreAccount && !isProductUnlocked);
			unlockImg.gameObject.SetActive (hasStoreAccount && isProductUnlocked);

			// N0 adds group separators and no decimals, so a count of 1234 reads " | 1,234" in
			// English cultures.
			ratingUserCountTxt.text = " | " + product.Rating.Count.ToString ("N0");
			isAnimatetTxt.gameObject.SetActive (product.IsAnimatedContent);

			// Stars are filled by rounding the average times the star count upward. With 5 stars,
			// 0.5 gives 2.5 and so 3 full stars, and 0.61 gives 3.05 and so 4. An average at or
			// below 0.00001 shows no stars.
			int starCount = 0;
			if (product.Rating.Average > 0.00001f) {
				starCount = Mathf.CeilToInt (product.Rating.Average * starRating.Length);
			}
			for (var i = 0; i < starRating.Length; i++) {
				Image star = starRating [i];
				star.sprite = i < starCount ? ratingStarFull : ratingStarEmpty;
			}

			// Expects AvailableParks to contain the product's park id; with no match, indexing the
			// empty array throws before the logo loads.
			var park = EvtelioGame.Instance.ServiceProxy.AvailableParks.Where (x => x.Id == product.Park).ToArray () [0];
			ImageLoader.GetImage (park.LogoUrl, result => parkLogoImg.sprite = result.AsSprite ());
		}

		public void AssignSwipeControl (lanroLia_SwipeToSelect swipControl)
		{
			if (videoObjClick != null) {
				videoObjClick.assignSwipeControl = swipControl;
			}
		}
	}
}
