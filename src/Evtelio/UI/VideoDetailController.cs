/*
 * Detail screen controller that stops any video buffering before running the standard back
 * navigation.
 */
using UnityEngine;

namespace Evtelio.UI
{
	public class VideoDetailController : ViewController
	{
		protected override void OnBackButtonInteractionDetected ()
		{
			// Stop possible buffering
			VideoSetup.Instance.StopBuffering ();

			base.OnBackButtonInteractionDetected ();
		}

	}
}
