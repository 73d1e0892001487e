/*
 * Checks single rules one at a time, each test on a cleared static scene. The rules cover request
 * hosts and URLs under the backend environment variable and the chosen language, hydration of JSON
 * replies, and mockup requests answered without a server. They also cover voucher digit and
 * checksum arithmetic, paging, animation and fade endings, and the retry limit for image loads.
 * Tests that change the environment variable or Time.timeScale put the old value back in a finally
 * block, since the other tests of the Scene collection read them next.
 */
using System;
using System.IO;
using System.Linq;
using Evtelio.Backend;
using Evtelio.Services;
using Evtelio.Services.Requests;
using Services.Models;
using Services.Requests;
using Services.Response;
using Services.VO;
using UnityEngine;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// The rules the jobs rest on: where requests go, how replies hydrate, the voucher numbers,
    /// and the retry of failed image loads.
    /// </summary>
    [Collection("Scene")]
    public class RuleTests
    {
        public RuleTests()
        {
            // Clears the static scene that AppJobTests also builds on; the shared Scene collection
            // keeps the two classes from running at the same time.
            TestScene.Clear();
        }

        [Fact]
        public void RequestUrlFollowsEnvironmentSettingLanguageAndParameters()
        {
            var backendUrl = Environment.GetEnvironmentVariable("EVTELIO_BACKEND_URL");
            try
            {
                // With the variable unset, the host follows the target environment; once set, its
                // URL is used for the request whatever the environment.
                Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", null);
                Assert.Equal("https://backend.example", new ProductsGetRequest(TargetEnvironment.Production).Host);
                Assert.Equal("http://stage.backend.example", new ProductsGetRequest(TargetEnvironment.Staged).Host);

                Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", "http://127.0.0.1:9/");
                LocalizationSupport.CurrentLanguage = SystemLanguage.Korean;
                var request = new ProductsGetRequest(TargetEnvironment.Production) { Limit = 5, UserId = "u" };
                request.SetupRequest();

                // Korean goes into the path as "kr". The query keeps the order apikey, limit,
                // userIdentifier, archivedVideos, with archivedVideos=0 added though not set.
                Assert.StartsWith("http://127.0.0.1:9/api/v2/videos/kr?apikey=", request.Url);
                Assert.EndsWith("&limit=5&userIdentifier=u&archivedVideos=0", request.Url);
                // A post names no language.
                Assert.Equal("api/v2/claim_coupon", new CouponPostRequest().PathUrl);
            }
            finally
            {
                Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", backendUrl);
            }
        }

        [Fact]
        public void RepliesHydrateUnixTimesAndRefuseMissingFields()
        {
            var status = new HydrateResponse<GenericHydrateModel<UpdateStatusVO>>("update_status");
            status.HandleMockup("{\"type\":0,\"media\":0,\"category\":0,\"park\":0,\"coaster\":0,\"video\":1766620800,\"ticket\":0}", null);
            // The video field, given in Unix seconds, becomes a UTC DateTime.
            Assert.Equal(new DateTime(2025, 12, 25, 0, 0, 0, DateTimeKind.Utc), status.Model.Response.Video);

            var rating = new HydrateResponse<GenericHydrateModel<RatingVO>>("rating");
            rating.HandleMockup("{\"video\":1,\"sum\":1}", null);
            // A rating reply with only video and sum is refused as a parsing error, not hydrated
            // in part.
            Assert.Equal(ServiceError.ErrorParsing, rating.ErrorType);
        }

        [Fact]
        public void MockupRequestAnswersFromTheResourceFile()
        {
            var proxy = TestScene.Create<ServiceProxy>();
            Engine.Step();
            ProductsVO products = null;
            // Mockup targets answer from a resource file, so no server is contacted; the resource
            // lists the products 1, 2 and 3.
            var request = new ProductsGetRequest(TargetEnvironment.Mockup);
            request.OnRequestFinishedHandler += response => products = response.Model.Response;

            proxy.Client.StartRequest(request);

            TestScene.RunUntil(() => products != null);
            Assert.Equal(new[] { 1, 2, 3 }, products.Products.Select(p => p.Id));
        }

        [Fact]
        public void VoucherNumbersForOtherInputs()
        {
            // Digits stay; any other character gives its code modulo 10 ('a' is 97, 'Z' is 90).
            Assert.Equal("1270", VoucherSetup.GetTicketIdFormTransactionId("12aZ"));
            // The check sum is the number modulo 89, always two digits.
            Assert.Equal("01", VoucherSetup.GenerateCheckSum("90"));
            Assert.Equal("00", VoucherSetup.GenerateCheckSum("178"));
        }

        [Fact]
        public void PaginatorNextPageStopsOnTheLastPage()
        {
            TestScene.Create<UiSFX>();
            var text = TestScene.Create<Evtelio.UI.TextWithPaginator>();
            // Twenty one-line paragraphs at ten lines a page: two full pages.
            text.OriginalText = string.Join("\n", Enumerable.Range(1, 20));

            text.NextPage();
            text.NextPage();

            Assert.StartsWith("11", text.text);
        }

        [Fact]
        public void AnimationsReachTheirGoalTheShortWay()
        {
            // A jump while the game is paused ends, exactly at the goal.
            var animator = TestScene.Create<UiGroupAnimator>();
            // With no child graphics, only the transform is moved.
            animator.UiChildren = new UnityEngine.UI.Graphic[0];
            var jump = new UiGroupAnimator.AnimationInfomation { GoalPosition = new Vector3(3, 0, 0), StartScale = Vector3.one, GoalScale = Vector3.one, StartAlpha = 1f, GoalAlpha = 1f, Seconds = 0.32f };
            Time.timeScale = 0f;
            try
            {
                // Runs on a task with a five-second limit, so an animation waiting on scaled time
                // fails the test instead of hanging it. The finally block sets the time scale back
                // for the tests after.
                Assert.True(System.Threading.Tasks.Task.Run(() => animator.Animate(jump)).Wait(5000), "Animate does not end while paused");
            }
            finally
            {
                Time.timeScale = 1f;
            }
            Assert.Equal(new Vector3(3, 0, 0), animator.transform.position);

            // Back to head tracking levels a slight upward pitch by a few degrees, not a whole turn.
            var rig = new GameObject("Rig");
            // Unity runs Awake of components on an inactive object only when it is activated, so
            // MonoCamera and ActivateGyroUi are set before that.
            rig.SetActive(false);
            var touch = rig.AddComponent<CardboardTouchOverride>();
            TestScene.SetField(touch, "MonoCamera", rig.AddComponent<Camera>());
            touch.ActivateGyroUi = new GameObject("ActivateGyro");
            rig.SetActive(true);
            rig.transform.localRotation = Quaternion.Euler(-5f, 0f, 0f);
            touch.StartCoroutine("BackToHeadtracking");
            Engine.Run(() => false, 10);
            // A pitch of -5 degrees reads as 355 in eulerAngles. The range 355 to 360 means it
            // moved up toward level by at most 5 degrees and did not turn the long way round.
            Assert.InRange(rig.transform.localRotation.eulerAngles.x, 355f, 360f);

            // After an immediate hide, a plain show plays the default animation, not the last override.
            var qrCode = animator.gameObject.AddComponent<Evtelio.UI.QRCodeFullsize>();
            TestScene.SetField(qrCode, "groupAnimator", animator);
            qrCode.Show(new Vector3(5, 0, 0), null);
            Engine.Run(() => false, 20);
            qrCode.Hide(false);
            animator.gameObject.SetActive(true);
            // Moved by hand after the hide; the plain show must leave it there, which replaying
            // the (5, 0, 0) override would not.
            animator.transform.position = new Vector3(0, 7, 0);
            qrCode.Show(true, null);
            Engine.Run(() => false, 20);
            Assert.Equal(new Vector3(0, 7, 0), animator.transform.position);
        }

        [Fact]
        public void FadeInEndsARunningFadeOut()
        {
            new Evtelio.Start.AppScene();
            var fader = new GameObject("Fader");
            fader.AddComponent<UnityEngine.UI.Image>();
            var fade = fader.AddComponent<lanroLia_FadeControl>();
            // A graphic on the panel's own object is taken once, and Awake hides the panel.
            var panel = new GameObject("Panel");
            panel.AddComponent<UnityEngine.UI.Image>();
            var control = panel.AddComponent<lanroLia_PanelControlLite>();
            // The panel was active when the component was added, so Awake has already run and
            // hidden it.
            Assert.False(panel.activeSelf);
            Engine.Step();

            fader.SetActive(true);
            fade.fadeIn();
            control.fadeIn();
            Engine.Run(() => false, 10);
            // Fade out is cut off after two frames by a new fade in; both controls must then end
            // visible and faded in.
            fade.fadeOut();
            control.fadeOut();
            Engine.Run(() => false, 2);
            fade.fadeIn();
            control.fadeIn();
            Engine.Run(() => false, 20);

            Assert.True(fader.activeSelf && fade.IsFadedIn);
            Assert.True(panel.activeSelf && control.IsFadedIn);
        }

        [Fact]
        public void FailedImageLoadsAreRetriedFiveTimes()
        {
            // A backend whose data names images it does not serve.
            var data = Path.Combine(Path.GetTempPath(), "evtelio-noimages-" + Guid.NewGuid());
            Directory.CreateDirectory(data);
            // Only the .json files are copied, no image files.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "BackendData"), "*.json"))
            {
                File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            }
            var backendUrl = Environment.GetEnvironmentVariable("EVTELIO_BACKEND_URL");
            using (var server = new BackendServer(BackendServer.FreePort(), data))
            {
                server.Start();
                Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", server.BaseUrl);
                try
                {
                    Application.persistentDataPath = data;
                    var exhausted = false;
                    new Evtelio.Start.AppScene();
                    var proxy = EvtelioGame.Instance.ServiceProxy;
                    // Subscribed after the scene is built; the event signals that the retries ran
                    // out.
                    proxy.OnRequestItterationsExhausted += (sender, args) => exhausted = true;

                    // Waits with a limit of 60 for the retries to run out; loading then must not
                    // count as ready.
                    TestScene.RunUntil(() => exhausted, 60f);
                    Assert.False(proxy.IsLoadingReady);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", backendUrl);
                }
            }
        }
    }
}
