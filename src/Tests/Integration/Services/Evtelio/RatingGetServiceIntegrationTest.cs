/*
 * Integration test that requests one rating by id through BaseServiceTest and passes when the
 * response holds a valid GenericHydrateModel of RatingVO. The environment and the id are
 * serialized inputs, read when CreateRequest builds the request.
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
	[IntegrationTest.DynamicTest("RatingGetServiceIntegrationTest")]
	[IntegrationTest.Timeout(100.0f)]
	public class RatingGetServiceIntegrationTest : BaseServiceTest<RatingGetRequest, HydrateResponse<GenericHydrateModel<RatingVO>>, GenericHydrateModel<RatingVO>>
	{
		#region Editor members
		[SerializeField]
		private TargetEnvironment environment = TargetEnvironment.Staged;

		/// <summary>
		/// Sent unchanged as the request's Id, with no range check here.
		/// </summary>
		[SerializeField]
		private int id = 1;
		#endregion End of - Editor members

		#region construction and disposal
		public RatingGetServiceIntegrationTest()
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
		protected override RatingGetRequest CreateRequest()
		{
            return new RatingGetRequest(environment) { Id = id };
		}
		#endregion BaseServiceTest implementation

		#region helpers
		/// <summary>
		/// Editor reset hook that writes Staged and id 1 back into the fields.
		/// </summary>
		private void Reset()
		{
			this.environment = TargetEnvironment.Staged;
			this.id = 1;
		}
        #endregion helpers
	}
}
