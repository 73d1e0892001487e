/*
 * Integration test that fetches the rating collection through BaseServiceTest and passes when the
 * response hydrates into a valid GenericHydrateModel of RatingsVO. The target environment is its
 * only input and can be changed per test object in the inspector.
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
    [IntegrationTest.DynamicTest("RatingsGetServiceIntegrationTest")]
    [IntegrationTest.Timeout(100.0f)]
    public class RatingsGetServiceIntegrationTest : BaseServiceTest<RatingsGetRequest, HydrateResponse<GenericHydrateModel<RatingsVO>>, GenericHydrateModel<RatingsVO>>
    {
        #region Editor members
        [SerializeField]
        private TargetEnvironment environment = TargetEnvironment.Staged;
        #endregion End of - Editor members
        #region construction and disposal
        public RatingsGetServiceIntegrationTest()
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

        /// <summary>
        /// There is no preparation work, so it is reported as finished immediately.
        /// </summary>
        protected override bool IsPreparationFinished()
        {
            return true;
        }
        #endregion life cycle implementation

        #region BaseServiceTest implementation
        /// <summary>
        /// Builds the request from the environment alone; BaseServiceTest attaches the finish
        /// handler and starts it.
        /// </summary>
        protected override RatingsGetRequest CreateRequest()
        {
            return new RatingsGetRequest(environment);
        }
        #endregion BaseServiceTest implementation
    }
}
