using System.Collections.Generic;
using System.Linq;
using Evtelio.UI;
using Services.Requests;
using Services.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
    /// <!-- Description -->
    /// <summary>
    /// Class that provides the behaviour to the scene they displays the video selections.
    /// This scrolls trhough the videos.
    /// </summary>
    /// <!-- Description -->
    [RequireComponent(typeof(VideoPager))]
    public class CoasterCategorySelectionController : ViewController
    {
        [SerializeField]
        private List<UiGroupAnimator> animators = new List<UiGroupAnimator>();
        private VideoPager pager;

        #region ViewController logic

        private void Start()
        {
            pager = GetComponent<VideoPager>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The new-data dialog is started as a coroutine on each enable, so it appears whenever
            // this screen is reopened while the push flag is still set.
            if (EvtelioGame.HasNewDataReceivedByPush)
            {
                StartCoroutine(MenuSwitcher.Instance.ShowNewDataReceivedDialogDelayed());
            }
        }


        /// <summary>
        ///  When a video is selected sets the info and switches to the video start menu.
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="args"> VoucherObjInfo trending episode</param>
        public override void OnViewObjClick(object sender, ViewObjClickEventArgs args)
        {
            // Clicks are ignored while any listed group animator is still running, so a tap during
            // a transition cannot start a second menu switch.
            if (animators.Any(x => x.isAnimating))
            {
                return;
            }

            UiSFX.Instance.Click();

            DataTransferController dtController = DataTransferController.Instance;
            // The cast assumes every clicked item on this screen carries a CategoryVO; any other
            // data type throws here.
            CategoryVO selectedCategory = (CategoryVO)args.Data;
            // The target view and content id are stored before switching so the next screen can
            // read which category to list.
            dtController.nextView = MenuSwitcher.Screen.VideoSelection;
            dtController.contentID = selectedCategory.Id;
            // Group type is reset to zero before entering video selection so the next screen
            // starts from that group.
            VideoSetup.Instance.setCurrendGroupType(0);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VideoSelection);
        }

        /// <summary>
        /// The left page button steps back a page through the pager; the pager is fetched in Start,
        /// so it is unset before Start has run.
        /// </summary>
        public void OnPageLeftButtonClicked()
        {
            UiSFX.Instance.Click();
            pager.LastPage();
        }

        public void OnPageRightButtonClicked()
        {
            UiSFX.Instance.Click();
            pager.NextPage();
        }

        #endregion
    }
}
