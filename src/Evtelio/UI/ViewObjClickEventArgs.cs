/*
 * Wraps a BaseVO so OnViewObjClick handlers can cast it to ProductVO or VoucherVO.
 */
using System;
using Services.VO;

///<summary>
/// Carries the data of a clicked view object
/// </summary>
namespace Evtelio.UI
{
	public class ViewObjClickEventArgs : EventArgs
	{
		public BaseVO Data;

		public ViewObjClickEventArgs (BaseVO data)
		{
			this.Data = data;
		}
	}
}
