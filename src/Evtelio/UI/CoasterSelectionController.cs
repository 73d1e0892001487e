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
    public class CoasterSelectionController : ViewController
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

            // On each enable, the new-data dialog is scheduled through a coroutine if a push has
            // flagged fresh data.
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
            // Clicks are ignored while any listed group animator is running, so a tap
            // mid-transition cannot switch menus twice.
            if (animators.Any(x => x.isAnimating))
            {
                return;
            }

            UiSFX.Instance.Click();
            
            DataTransferController dtController = DataTransferController.Instance;
            // The cast assumes the clicked item carries a CoasterVO; any other data type throws
            // here.
            CoasterVO selectedCoaster = (CoasterVO)args.Data;
            // The next view and coaster id are stored before switching so the ticket selection
            // screen knows which coaster was picked.
            dtController.nextView = MenuSwitcher.Screen.TicketSelection;
            dtController.contentID = selectedCoaster.Id;
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.TicketSelection, null);
        }

        /// <summary>
        /// The left page button steps back a page; pager is set in Start, so it is null before
        /// Start.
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
