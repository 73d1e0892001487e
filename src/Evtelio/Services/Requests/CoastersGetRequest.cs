using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns all available coasters of all parks which match the app's target groups.
    /// </summary>
    public class CoastersGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<CoastersVO>>,GenericHydrateModel< CoastersVO>>
    {
        private const string LimitQueryParameter = "limit";

        public CoastersGetRequest( TargetEnvironment target = TargetEnvironment.Production )
        {
            // Limit has no default here and stays null, which means no limit.
            Environment = target;
        }

        /// <summary>
        /// Limit the amount of coasters in the response, will return all by default.
        /// </summary>
        /// <value>The limit.</value>
        public int? Limit { get; set; }

        public override string RequestId { get { return "coasters"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< CoastersVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Coasters.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override HydrateResponse<GenericHydrateModel< CoastersVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< CoastersVO>>(RequestId);
        }

        /// <summary>
        /// Only apikey goes in the URL, plus limit when it is set.
        /// </summary>
        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            if (Limit != null)
            {
                AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
            }
        }
    }
}
