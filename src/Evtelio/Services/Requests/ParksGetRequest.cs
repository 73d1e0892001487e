using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns a list of all available parks which match the application's target groups. Parks which have no valid coasters will not be listed.
    /// </summary>
    public class ParksGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<ParksVO>>,GenericHydrateModel< ParksVO>>
    {
        private            const string LimitQueryParameter   = "limit";

        public ParksGetRequest( TargetEnvironment target = TargetEnvironment.Production )
        {
            // Limit stays null, which means no limit parameter is sent.
            Environment = target;
        }

        /// <summary>
        /// Limit the amount of parks in the response, will return all by default.
        /// </summary>
        /// <value>The limit.</value>
        public int? Limit { get; set; }

        public override string RequestId { get { return "parks"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< ParksVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Parks.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override HydrateResponse<GenericHydrateModel< ParksVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< ParksVO>>(RequestId);
        }

        /// <summary>
        /// Only apikey goes in the URL, plus limit when it is set.
        /// </summary>
        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            if (Limit != null) {
                AddQueryParameter( LimitQueryParameter, Limit.Value.ToString() );
            }
        }
    }
}
