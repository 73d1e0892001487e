/*
 * Fetches one category by its integer id, which goes into the query string next to the API token.
 * Validate blocks the request until a non-negative id has been set.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns detailed information about a category.
    /// </summary>
    public class CategoryGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<CategoryVO>>,GenericHydrateModel< CategoryVO>>
    {
        private const string IdQueryParameter = "id";

        public CategoryGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
            // -1 marks an unset id so that Validate fails; callers must assign Id, and 0 or more
            // is accepted.
            Id = -1;
        }

        /// <summary>
        /// The unique (integer) identifier of the requested category.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        public override string RequestId { get { return "category"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< CategoryVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Category_full.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }


        protected override bool Validate()
        {
            // Rejecting negatives keeps the -1 default from reaching the server; StartRequest then
            // reports a validation failure.
            if (Id < 0)
            {
                return false;
            }
            return true;
        }

        protected override HydrateResponse<GenericHydrateModel< CategoryVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<CategoryVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();
            // Example: Id 7 with English gives a URL ending in api/v2/category/en whose query
            // holds apikey and id=7.
            AddQueryParameter(IdQueryParameter, Id.ToString());
        }
    }
}
