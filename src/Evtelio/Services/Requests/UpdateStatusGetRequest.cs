/*
 * Builds a GET for the update_status endpoint that carries only the base query parameters. It does
 * not override Validate, so the base request's check decides whether it is sent.
 * CreateResponseObject supplies the typed wrapper that the base request fills. In the Mockup
 * environment the answer comes from the UpdateStatus.json mockup in Resources instead of the
 * server.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns the times at which each part of the catalogue last changed.
    /// </summary>
    public class UpdateStatusGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<UpdateStatusVO>>,GenericHydrateModel< UpdateStatusVO>>
    {

        public UpdateStatusGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
        }

        /// <summary>
        /// The same name is passed to the response object in CreateResponseObject.
        /// </summary>
        public override string RequestId { get { return "update_status"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< UpdateStatusVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "UpdateStatus.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override HydrateResponse<GenericHydrateModel< UpdateStatusVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< UpdateStatusVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            // Only the base parameters go into the query; this request defines none of its own.
            base.SetupQueryParameters();

        }
    }
}
