/*
 * Integration test that fetches one category by id through BaseServiceTest and passes when the
 * response holds a valid GenericHydrateModel of CategoryVO. The environment and the id come from
 * serialized fields, so each test object can aim at its own environment and record.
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
    [IntegrationTest.DynamicTest("CategoryGetServiceIntegrationTest")]
    [IntegrationTest.Timeout(100.0f)]
    public class CategoryGetServiceIntegrationTest : BaseServiceTest<CategoryGetRequest, HydrateResponse<GenericHydrateModel<CategoryVO>>, GenericHydrateModel<CategoryVO>>
    {
        #region Editor members
        [SerializeField]
        private TargetEnvironment environment = TargetEnvironment.Staged;

		[SerializeField]
		private int id = 1;
		#endregion End of - Editor members
        

        #region construction and disposal
        public CategoryGetServiceIntegrationTest()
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
        protected override CategoryGetRequest CreateRequest()
        {
            // The id is copied into the request when it is created, so changing the field later
            // does not affect a request already sent.
            return new CategoryGetRequest(environment) { Id = id };
        }
		#endregion BaseServiceTest implementation

        #region helpers
        /// <summary>
        /// Unity calls this when the component is reset in the editor; it writes these values back
        /// into the serialized fields.
        /// </summary>
        private void Reset()
        {
			this.environment = TargetEnvironment.Staged;
			this.id = 1;
        }
        #endregion helpers
	}
}
