/*
 * Empty view controller whose click handler ignores every view object click.
 */
using UnityEngine;

namespace Evtelio.UI
{
    public class QRCodeTestController : ViewController, IVRBackButtonInteraction
    {
		#region PUBLIC

        public override void OnViewObjClick(object sender, ViewObjClickEventArgs args)
		{
		}

		#endregion /PUBLIC

    }
}
