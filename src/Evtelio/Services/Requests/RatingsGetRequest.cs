using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns the ratings of all videos, with the own value of the user when UserId is set.
    /// </summary>
    public class RatingsGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<RatingsVO>>,GenericHydrateModel< RatingsVO>>
    {
        private const string LimitQueryParameter = "limit";
        private const string UserIdQueryParameter = "userIdentifier";

        public RatingsGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
        }

        /// <summary>
        /// Limit the amount of ratings in the response, will return all by default.
        /// </summary>
        public int? Limit { get; set; }

        public string UserId { get; set; }

        public override string RequestId { get { return "ratings"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< RatingsVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Ratings.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override HydrateResponse<GenericHydrateModel< RatingsVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< RatingsVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            if (Limit != null)
            {
                AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
            }

            if (!string.IsNullOrEmpty(UserId))
            {
                AddQueryParameter(UserIdQueryParameter, UserId);
            }
        }
    }
}
