/*
 * Integration test that posts a rating through BaseServiceTest and passes when the service answers
 * with a valid GenericHydrateModel of RatingVO. The video id, the user id and the rating value are
 * serialized fields, and all of them are copied into the request when CreateRequest runs.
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
	[IntegrationTest.DynamicTest("RatingPostServiceIntegrationTest")]
	[IntegrationTest.Timeout(100.0f)]
	public class RatingPostServiceIntegrationTest : BaseServiceTest<RatingPostRequest, HydrateResponse<GenericHydrateModel<RatingVO>>, GenericHydrateModel<RatingVO>>
	{
		#region Editor members
		[SerializeField]
		private TargetEnvironment environment = TargetEnvironment.Staged;

		[SerializeField]
		private int videoId = 1;

		[SerializeField]
		private string userId = "12345";

		/// <summary>
		/// Passed on as Value unchanged; nothing here clamps it to any range.
		/// </summary>
		[SerializeField]
		private float value = 0.4f;

		#endregion End of - Editor members
		#region construction and disposal
		public RatingPostServiceIntegrationTest()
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

		protected override RatingPostRequest CreateRequest()
		{
			return new RatingPostRequest(environment) { VideoId = this.videoId, Value = this.value, UserId = this.userId };
		}
		#endregion BaseServiceTest implementation

		#region helpers
		/// <summary>
		/// Unity calls this on an editor reset, and it writes these four values into the serialized
		/// fields.
		/// </summary>
		private void Reset()
		{
			this.environment = TargetEnvironment.Staged;
			this.videoId = 1;
			this.value = 0.5f;
			this.userId = "12345";
		}
        #endregion helpers
    }
}
