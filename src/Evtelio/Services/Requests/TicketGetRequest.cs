using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns detailed information about a ticket specified by its unique identifier.
    /// </summary>
    public class TicketGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<TicketVO>>,GenericHydrateModel< TicketVO>>
    {
        private const string IdQueryParameter = "id";

        public TicketGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
        }

        /// <summary>
        /// The unique (integer) identifier of the requested ticket.
        /// </summary>
        public int Id { get; set; }

        public override string RequestId { get { return "ticket"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< TicketVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Ticket_full.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override bool Validate()
        {
            if (Id < 0)
            {
                return false;
            }
            return true;
        }

        protected override HydrateResponse<GenericHydrateModel< TicketVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< TicketVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();
            AddQueryParameter(IdQueryParameter, Id.ToString());
        }
    }
}
