/*
 * Integration test that fetches the full coaster collection through BaseServiceTest and passes
 * when the response hydrates into a valid GenericHydrateModel of CoastersVO. The request takes
 * only the target environment, so this class supplies just the request type, the model type and
 * that setting.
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
    [IntegrationTest.DynamicTest("CoastersGetServiceIntegrationTest")]
    [IntegrationTest.Timeout(100.0f)]
    public class CoastersGetServiceIntegrationTest : BaseServiceTest<CoastersGetRequest, HydrateResponse<GenericHydrateModel<CoastersVO>>, GenericHydrateModel<CoastersVO>>
    {
        #region Editor members
        [SerializeField]
        private TargetEnvironment environment = TargetEnvironment.Staged;
        #endregion End of - Editor members

        #region construction and disposal
        public CoastersGetServiceIntegrationTest()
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
        /// There is no preparation work, so preparation is reported as finished at once.
        /// </summary>
        protected override bool IsPreparationFinished()
        {
            return true;
        }
        #endregion life cycle implementation

        #region BaseServiceTest implementation
        protected override CoastersGetRequest CreateRequest()
        {
            return new CoastersGetRequest(environment);
        }
        #endregion BaseServiceTest implementation
    }
}
