using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns detailed information about a park specified by its attribute park id.
    /// </summary>
    public class ParkGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<ParkVO>>,GenericHydrateModel< ParkVO>>
    {
        private const string IdQueryParameter = "id";

        public ParkGetRequest( TargetEnvironment target = TargetEnvironment.Production )
        {
            // Id is not preset to -1 here, so it defaults to 0 and passes Validate even when never
            // set.
            Environment = target;
        }

        /// <summary>
        /// The unique (integer) identifier of the requested park.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id { get; set; }

        public override string RequestId { get { return "park"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< ParkVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Park_full.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        /// <summary>
        /// Returning false ends the request with ValidationFailed, and no network call or mockup
        /// load happens.
        /// </summary>
        protected override bool Validate()
        {

            if (Id < 0) {
                return false;
            }
            return true;
        }

        protected override HydrateResponse<GenericHydrateModel< ParkVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel<ParkVO>>(RequestId);
        }

        /// <summary>
        /// Id is always sent, together with the apikey added by the base.
        /// </summary>
        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();
            AddQueryParameter( IdQueryParameter, Id.ToString() );
        }
    }
}
