using Evtelio.Services;
using Tests.Integration.Services.Evtelio;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// Runs each src/Tests service test component against the backend stand-in, with a
    /// ServiceProxy in the scene as the test scene holds one.
    /// </summary>
    [Collection("Scene")]
    public class ServiceIntegrationTests
    {
        public ServiceIntegrationTests()
        {
            TestScene.Clear();
            TestScene.Create<ServiceProxy>();
        }

        /// <summary>
        /// The component leaves the user unset, which CouponPostRequest refuses; the app sets the
        /// device's user id, so this fills it through the SetupRequest hook the base test offers.
        /// </summary>
        private class ClaimCouponForUser : ClaimCouponPostServiceIntegrationTest
        {
            protected override void SetupRequest()
            {
                Request.UserIdentifier = SystemInfo.deviceUniqueIdentifier;
            }
        }

        [Fact] public void Categories() { TestScene.RunIntegrationTest<CategoriesGetServiceIntegrationTest>(); }
        [Fact] public void Category() { TestScene.RunIntegrationTest<CategoryGetServiceIntegrationTest>(); }
        [Fact] public void Coaster() { TestScene.RunIntegrationTest<CoasterGetServiceIntegrationTest>(); }
        [Fact] public void Coasters() { TestScene.RunIntegrationTest<CoastersGetServiceIntegrationTest>(); }
        [Fact] public void Park() { TestScene.RunIntegrationTest<ParkGetServiceIntegrationTest>(); }
        [Fact] public void Parks() { TestScene.RunIntegrationTest<ParksGetServiceIntegrationTest>(); }
        [Fact] public void Product() { TestScene.RunIntegrationTest<ProductGetServiceIntegrationTest>(); }
        [Fact] public void Products() { TestScene.RunIntegrationTest<ProductsGetServiceIntegrationTest>(); }
        [Fact] public void Rating() { TestScene.RunIntegrationTest<RatingGetServiceIntegrationTest>(); }
        [Fact] public void RatingPost() { TestScene.RunIntegrationTest<RatingPostServiceIntegrationTest>(); }
        [Fact] public void Ratings() { TestScene.RunIntegrationTest<RatingsGetServiceIntegrationTest>(); }
        [Fact] public void Ticket() { TestScene.RunIntegrationTest<TicketGetServiceIntegrationTest>(); }
        [Fact] public void Tickets() { TestScene.RunIntegrationTest<TicketsGetServiceIntegrationTest>(); }
        [Fact] public void UpdateStatus() { TestScene.RunIntegrationTest<UpdateStatusGetServiceIntegrationTest>(); }

        [Fact]
        public void JsonFileDeserialization()
        {
            // The mockup products file, named by type as the editor would name it.
            TestScene.RunIntegrationTest<global::Tests.Integration.JSON.JSONFileDeserialzationTest>(test =>
            {
                test.TextFile = Resources.Load<TextAsset>("MockupData/Products.json");
                test.DeserialzationTargetTypeName = "ProductsVO, Evtelio";
            });
        }

        [Fact]
        public void ClaimCoupon()
        {
            TestScene.RunIntegrationTest<ClaimCouponForUser>(test => TestScene.SetField(test, "couponCode", "SUMMER-NIGHT"));
        }
    }
}
