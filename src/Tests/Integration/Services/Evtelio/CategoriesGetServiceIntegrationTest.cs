/*
 * Integration test that fetches the category list through the shared service test flow. It passes
 * when the response hydrates into a valid GenericHydrateModel holding a List of CategoryVO. Only
 * the request type, the expected model type and the target environment are set here; sending,
 * waiting and judging come from BaseServiceTest.
 */
using System.Collections.Generic;
using UnityEngine;
using Services;
using Services.Requests;
using Services.Response;
using Services.Models;
using Services.VO;
using Evtelio.Services.Requests;

namespace Tests.Integration.Services.Evtelio
{
    [IntegrationTest.DynamicTest("CategoriesGetServiceIntegrationTest")]
    [IntegrationTest.Timeout(100.0f)]
    public class CategoriesGetServiceIntegrationTest : BaseServiceTest<CategoriesGetRequest, HydrateResponse<GenericHydrateModel<List<CategoryVO>>>, GenericHydrateModel<List<CategoryVO>>>
    {
        #region Editor members
        [SerializeField]
        private TargetEnvironment environment = TargetEnvironment.Staged;
        #endregion End of - Editor members


        #region construction and disposal
        public CategoriesGetServiceIntegrationTest()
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
        /// A new request is built on each call from the environment chosen in the inspector, with
        /// no further parameters.
        /// </summary>
        protected override CategoriesGetRequest CreateRequest()
        {
            return new CategoriesGetRequest(environment);
        }
        #endregion BaseServiceTest implementation
    }
}
