/*
 * Claims a coupon by POSTing the coupon code and user identifier as form fields. Only the API
 * token travels in the query string, and the path carries no language segment. Validate requires
 * both values, and in the Mockup environment a bundled JSON file replaces the call.
 */
using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;
using UnityEngine;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Claims a coupon code for a user.
    /// </summary>
    public class CouponPostRequest : EvtelioPostRequest<HydrateResponse<GenericHydrateModel<CouponVO>>,GenericHydrateModel< CouponVO>>
    {
        private const string CouponCodeParameter   = "couponCode";
        private const string UserIdentifierParameter = "userIdentifier";

        public CouponPostRequest( TargetEnvironment target = TargetEnvironment.Production )
        {
            Environment = target;
        }

        public string CouponCode { get; set; }


        public string UserIdentifier { get; set; }

        public override string RequestId { get { return "claim_coupon"; } }

        /// <summary>
        /// An empty language makes PathUrl end at "api/v2/claim_coupon" with no language suffix.
        /// </summary>
        public override string Language { get { return string.Empty; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< CouponVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "CouponVO_full.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override bool Validate()
        {
            // Both fields are required; a null or empty value stops the request before any form is
            // built.
            if (string.IsNullOrEmpty(CouponCode))
            {
                return false;
            }

            if (string.IsNullOrEmpty(UserIdentifier))
            {
                return false;
            }

            return true;
        }

        protected override HydrateResponse<GenericHydrateModel< CouponVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< CouponVO>>(RequestId);
        }

        /// <summary>
        /// Nothing beyond the API token is added here; the coupon data goes in the form body
        /// instead.
        /// </summary>
        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

        }

        protected override WWWForm CreateForm()
        {
            // The field names match the constants above, and the form's encoded data becomes the
            // POST body in EvtelioPostRequest.CreateWww.
            WWWForm Form = new WWWForm();
            Form.AddField(CouponCodeParameter, this.CouponCode);
            Form.AddField(UserIdentifierParameter, this.UserIdentifier);
            return Form;
        }
    }
}
