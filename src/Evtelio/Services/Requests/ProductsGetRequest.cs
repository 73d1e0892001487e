/*
 * Lists products from the "videos" endpoint, with optional filters for count, user and archived
 * videos. Each filter is added to the query only when it has a value. Validate is not overridden,
 * so this request is never blocked.
 */
using System;

using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Returns a list of all available products.
    /// </summary>
    public class ProductsGetRequest : EvtelioGetRequest<HydrateResponse<GenericHydrateModel<ProductsVO>>,GenericHydrateModel< ProductsVO>>
    {
        private const string LimitQueryParameter = "limit";
        private const string UserIdQueryParameter = "userIdentifier";
        private const string ArchivedVideosQueryParameter = "archivedVideos";


        public ProductsGetRequest(TargetEnvironment target = TargetEnvironment.Production)
        {
            Environment = target;
            // Null Limit and UserId are left out of the query. ArchivedVideos starts at 0, so
            // archivedVideos=0 is sent unless a caller sets it to null.
            Limit = null;
            UserId = null;
            ArchivedVideos = 0;
        }

        /// <summary>
        /// Limit the amount of priducts in the response, will return all by default.
        /// </summary>
        /// <value>The limit.</value>
        public int? Limit { get; set; }


        /// <summary>
        /// Sent as userIdentifier; a null or empty value omits the filter.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Sent as archivedVideos whenever it is non-null.
        /// </summary>
        public int? ArchivedVideos { get; set; }

        public override string RequestId { get { return "videos"; } }

        protected override BaseRequest<HydrateResponse< GenericHydrateModel< ProductsVO>>>.MockupDataDescription MockupData
        {
            get { return new MockupDataDescription("MockupData", "Products.json", MockupDataDescription.DataOrigin.ResourcesPath); }
        }

        /// <summary>
        /// Override to allow mockup requests.
        /// </summary>
        /// <value><c>true</c> to allow mockup requests, <c>false</c> otherwise.</value>
        protected override bool AllowMockup { get { return Environment == TargetEnvironment.Mockup; } }

        protected override HydrateResponse<GenericHydrateModel< ProductsVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< ProductsVO>>(RequestId);
        }

        protected override void SetupQueryParameters()
        {
            base.SetupQueryParameters();

            if (Limit != null)
            {
                AddQueryParameter(LimitQueryParameter, Limit.Value.ToString());
            }

            // The empty check matters because AddQueryParameter throws on an empty value.
            if (!string.IsNullOrEmpty(UserId))
            {
                AddQueryParameter(UserIdQueryParameter, UserId);
            }


            // Example: Limit 10, UserId "u1" and the default ArchivedVideos add limit=10,
            // userIdentifier=u1 and archivedVideos=0 alongside apikey.
            if (ArchivedVideos != null)
            {
                AddQueryParameter(ArchivedVideosQueryParameter, ArchivedVideos.Value.ToString());
            }
        }
    }
}
