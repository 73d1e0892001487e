/*
 * Integration test that posts a coupon code through BaseServiceTest and passes when the answer
 * hydrates into a valid GenericHydrateModel of CouponVO. The code and the target environment are
 * serialized fields, so the inspector decides which coupon is claimed and where.
 */
using UnityEngine;
using Services;
using Services.Requests;
using Services.Response;
using Services.Models;
using Services.VO;
using Evtelio.Services.Requests;

namespace Tests.Integration.Services.Evtelio
{
	[IntegrationTest.DynamicTest("ClaimCouponPostServiceIntegrationTest")]
	[IntegrationTest.Timeout(100.0f)]
	public class ClaimCouponPostServiceIntegrationTest : BaseServiceTest<CouponPostRequest, HydrateResponse<GenericHydrateModel<CouponVO>>, GenericHydrateModel<CouponVO>>
	{
		#region Editor members
		[SerializeField]
		private TargetEnvironment environment = TargetEnvironment.Staged;

		[SerializeField]
		private string couponCode = "COUPON_CODE_PLACEHOLDER";

		#endregion End of - Editor members
		#region construction and disposal
		public ClaimCouponPostServiceIntegrationTest()
		{
		}
		#endregion construction and disposal

		#region life cycle implementation
		/// <summary>
		/// Prepare phase 
		/// </summary>
		protected override void Prepare()
		{
		}

		protected override bool IsPreparationFinished()
		{
			return true;
		}
		#endregion life cycle implementation

		#region BaseServiceTest implementation

		protected override CouponPostRequest CreateRequest()
		{
			// The coupon code is read from the field when the request is created, during
			// StartTest.
			return new CouponPostRequest(environment) { CouponCode = this.couponCode };
		}
		#endregion BaseServiceTest implementation

		#region helpers
		/// <summary>
		/// Editor reset hook that puts the environment and the coupon code back to the values
		/// written here.
		/// </summary>
		private void Reset()
		{
			this.environment = TargetEnvironment.Staged;
			this.couponCode = "COUPON_CODE_PLACEHOLDER";
		}
		#endregion helpers
    }
}
