/*
 * Integration test that fetches the update status through BaseServiceTest and passes when the
 * response hydrates into a valid GenericHydrateModel of UpdateStatusVO. The target environment is
 * its only input.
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
    [IntegrationTest.DynamicTest("UpdateStatusGetServiceIntegrationTest")]
    [IntegrationTest.Timeout(100.0f)]
    public class UpdateStatusGetServiceIntegrationTest : BaseServiceTest<UpdateStatusGetRequest, HydrateResponse<GenericHydrateModel<UpdateStatusVO>>, GenericHydrateModel<UpdateStatusVO>>
    {
        #region Editor members
        /// <summary>
        /// Passed to the request constructor; it defaults to Staged and can be changed in the
        /// inspector per test object.
        /// </summary>
        [SerializeField]
        private TargetEnvironment environment = TargetEnvironment.Staged;
        #endregion End of - Editor members
        #region construction and disposal
        public UpdateStatusGetServiceIntegrationTest()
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
        /// <summary>
        /// Returns a new request on each call; the base class stores it as Request, attaches the
        /// finish handler and starts it.
        /// </summary>
        protected override UpdateStatusGetRequest CreateRequest()
        {
            return new UpdateStatusGetRequest(environment);
        }
        #endregion BaseServiceTest implementation
    }
}
