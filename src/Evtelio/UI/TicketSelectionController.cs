/*
 * Lists tickets for selection. A click on a ticket selects it in VoucherSetup and VideoSetup and
 * switches to the ticket detail screen after setting it as the next view. Left and right buttons
 * page through the VideoPager on the same object, which Start fetches. On enable, a delayed dialog
 * is shown when new data arrived by push.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using Xoz;

using Services.VO;

namespace Evtelio.UI
{
  [RequireComponent( typeof(VideoPager) )]
  public class TicketSelectionController : ViewController
  {
    [SerializeField]
    private List<UiGroupAnimator> animators = new List<UiGroupAnimator>();

    private VideoPager pager;
    void Start() {
      pager = GetComponent<VideoPager>();
    }

    #region BaseViewObjectDependentProcedures
    protected override void OnEnable() {
      base.OnEnable();

      if (EvtelioGame.HasNewDataReceivedByPush) {
        StartCoroutine(MenuSwitcher.Instance.ShowNewDataReceivedDialogDelayed());
      }
    }
    #endregion

    public override void OnViewObjClick(object sender, ViewObjClickEventArgs args) {
      // Clicks that arrive while any listed animator is animating are dropped without the click
      // sound.
      if (animators.Any(x => x.isAnimating)) {
        return;
      }
      UiSFX.Instance.Click();
      var dataTransferController = DataTransferController.Instance;
      global::Services.VO.TicketVO ticket = (global::Services.VO.TicketVO)args.Data;

      dataTransferController.nextView = MenuSwitcher.Screen.TicketDetail;
      VoucherSetup.Instance.SelectTicket(ticket);
      VideoSetup.Instance.SelectTicket(ticket);

      MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.TicketDetail);
    }

    public void OnPageLeftButtonClicked() {
      UiSFX.Instance.Click();
      pager.LastPage();
    }

    public void OnPageRightButtonClicked() {
      UiSFX.Instance.Click();
      pager.NextPage();
    }
  }
}
