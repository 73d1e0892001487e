/*
 * Stops video buffering on a back-button press, then lets the base view controller handle it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evtelio.UI
{
  public class TicketDetailController : ViewController
  {
    protected override void OnBackButtonInteractionDetected() {
      VideoSetup.Instance.StopBuffering();
      base.OnBackButtonInteractionDetected();
    }
  }
}
