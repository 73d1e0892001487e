/*
 * Voucher detail screen that relies entirely on ViewController's analytics and back navigation.
 */
using UnityEngine;

namespace Evtelio.UI
{
	public class VoucherDetailController : ViewController
	{
	}
}
