/*
 * Sends a user's rating of a video as a form POST to the rating endpoint. CreateForm supplies the
 * video, value and userIdentifier fields, and the answer is parsed into the same typed rating
 * wrapper that RatingGetRequest uses. In the Mockup environment the answer is read from the
 * Rating_full.json mockup in Resources instead, whatever values were set.
 */
using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;
using UnityEngine;

namespace Evtelio.Services.Requests
{
    /// <summary>
    /// Stores a user's rating of a video and returns the video's updated rating.
    /// </summary>
    public class RatingPostRequest : EvtelioPostRequest<HydrateResponse<GenericHydrateModel<RatingVO>>,GenericHydrateModel< RatingVO>>
    {
        private const string VideoIdParameter = "video";
        private const string ValueParameter = "value";
        private const string UserIdentifierParameter = "userIdentifier";

        public RatingPostRequest( TargetEnvironment target = TargetEnvironment.Production )
        {
            // Production by default; only TargetEnvironment.Mockup turns on AllowMockup below.
            Environment = target;
        }

        public int VideoId { get; set; }

        /// <summary>
        /// The rating as a fraction from 0 to 1.
        /// </summary>
        public float Value { get; set; }

        public string UserId { get; set; }

        public override string RequestId { get { return "rating"; } }

        public override string Language { get { return string.Empty; } }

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
            // Only UserId is checked, so null or an empty id stops the request, while VideoId and
            // Value are sent as they are.
            return !string.IsNullOrEmpty(UserId);
        }

        protected override HydrateResponse<GenericHydrateModel< RatingVO>> CreateResponseObject()
        {
            return new HydrateResponse<GenericHydrateModel< RatingVO>>(RequestId);
        }

        protected override WWWForm CreateForm()
        {
            WWWForm Form = new WWWForm();
            Form.AddField(VideoIdParameter, this.VideoId.ToString());
            // The invariant culture keeps a dot as the decimal separator, so 0.75 is sent as
            // "0.75" and not as "0,75" on a device set to German.
            Form.AddField(ValueParameter, this.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Unlike VideoId and Value this field needs no conversion, and Validate has already
            // ensured it is not empty.
            Form.AddField(UserIdentifierParameter, this.UserId);
            return Form;
        }
    }
}
