using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns a list of all available tickets.
    /// </summary>
    public class TicketsGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<TicketsVO>>,GenericHydrateModel< TicketsVO>>
    {
        private const string LimitQueryParameter = "limit";

        public TicketsGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
        }

        /// <summary>
        /// Limit the amount of tickets in the response, will return all by default.
        /// </summary>
        public int? Limit { get; set; }

        public override string RequestId { get { return "tickets"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< TicketsVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Tickets.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override HydrateResponse<GenericHydrateModel< TicketsVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< TicketsVO>>(RequestId);
        }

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
