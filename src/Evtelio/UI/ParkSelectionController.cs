/*
 * Empty view controller that adds nothing to ViewController.
 */
using UnityEngine;

namespace Evtelio.UI
{
    public class ParkSelectionController : ViewController
    {
	}
}
