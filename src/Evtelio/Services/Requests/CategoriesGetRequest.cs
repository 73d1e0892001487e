using System;
using System.Collections.Generic;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns a list of all available categories in the application's current localization.
    /// </summary>
    public class CategoriesGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel< List<CategoryVO>>>,GenericHydrateModel< List<CategoryVO>>>
    {
        private const string LimitQueryParameter = "limit";

        public CategoriesGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
            // Null means no limit parameter is sent.
            Limit = null;
        }

        /// <summary>
        /// Limit the amount of categories in the response, will return all by default.
        /// </summary>
        /// <value>The limit.</value>
        public int? Limit { get; set; }

        public override string RequestId { get { return "categories"; } }

        /// <summary>
        /// The file is loaded from Resources at MockupData/Categories.json.
        /// </summary>
        protected override BaseRequest<HydrateResponse< GenericHydrateModel< List<CategoryVO>>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Categories.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override HydrateResponse<GenericHydrateModel< List<CategoryVO>>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< List<CategoryVO>>>(RequestId);
        }

        /// <summary>
        /// The base call adds apikey first. An empty limit value would throw in AddQueryParameter,
        /// but a set int never formats as empty.
        /// </summary>
        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            if (Limit.HasValue)
            {
                AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
            }
        }
    }
}
