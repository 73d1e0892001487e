/*
 * Integration test that requests one product by id through BaseServiceTest and passes when the
 * response holds a valid GenericHydrateModel of ProductVO. Both inputs, the target environment and
 * the id, are serialized so the inspector can choose them per test object.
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
    [IntegrationTest.DynamicTest("ProductGetServiceIntegrationTest")]
    [IntegrationTest.Timeout(100.0f)]
    public class ProductGetServiceIntegrationTest : BaseServiceTest<ProductGetRequest, HydrateResponse<GenericHydrateModel<ProductVO>>, GenericHydrateModel<ProductVO>>
    {
        #region Editor members
        [SerializeField]
        private TargetEnvironment environment = TargetEnvironment.Staged;

		[SerializeField]
		private int id = 1;
        #endregion End of - Editor members
        #region construction and disposal
        public ProductGetServiceIntegrationTest()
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
        protected override ProductGetRequest CreateRequest()
        {
            // The object initializer sets Id right after the constructor runs with the
            // environment, before the base class calls SetupRequest, attaches its handler and
            // starts the request.
            return new ProductGetRequest(environment) { Id = id };
        }
		#endregion BaseServiceTest implementation

		#region helpers
		private void Reset()
		{
			this.environment = TargetEnvironment.Staged;
			this.id = 1;
		}
		#endregion helpers
    }
}
