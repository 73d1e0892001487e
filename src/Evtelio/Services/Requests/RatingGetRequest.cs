/*
 * Builds a GET for the rating endpoint. RequestId names the endpoint, SetupQueryParameters adds id
 * to the base parameters, and CreateResponseObject makes the typed response that the base request
 * fills. In the Mockup environment the answer comes from the Rating_full.json mockup under
 * MockupData in Resources instead of the server.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns the rating specified by its unique identifier.
    /// </summary>
    public class RatingGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<RatingVO>>,GenericHydrateModel< RatingVO>>
    {
        private const string IdQueryParameter = "id";

        public RatingGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            // Production by default; only TargetEnvironment.Mockup turns on AllowMockup below.
            Environment = target;
        }

        /// <summary>
        /// The unique (integer) identifier of the requested rating.
        /// </summary>
        public int Id { get; set; }

        public override string RequestId { get { return "rating"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< RatingVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Rating_full.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override bool Validate()
        {
            // Only negative ids are rejected, so 0, which is also the default of Id, passes and is
            // sent.
            if (Id < 0)
            {
                return false;
            }
            return true;
        }

        protected override HydrateResponse<GenericHydrateModel< RatingVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< RatingVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            // The base call runs first so its parameters stay in the query alongside id.
            base.SetupQueryParameters();
            AddQueryParameter(IdQueryParameter, Id.ToString());
        }
    }
}
