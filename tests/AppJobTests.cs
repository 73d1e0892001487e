/*
 * Drives the app's user flows end to end, one flow per test. Each test clears the static scene,
 * takes a fresh data folder, builds the app scene and steps it until the service proxy reports its
 * data loaded. Commands such as "click English", "item 0", "back" or "frames 300" then go one by
 * one to Program.Execute. Checks read the current MenuSwitcher screen, the texts of the shown
 * screen, open dialogs, preferences and saved files. They also query the fixture's backend over
 * HTTP, whose state outlives each test.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using Evtelio.Start;
using Evtelio.UI;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// One test a job: the app's scene as the start builds it, driven by the start's commands
    /// against the backend stand-in.
    /// </summary>
    [Collection("Scene")]
    public class AppJobTests
    {
        /// <summary>
        /// One server serves the whole Scene collection, so backend changes such as ratings carry
        /// over between tests; counts are therefore compared with a value read first.
        /// </summary>
        private readonly BackendFixture backend;
        private AppScene scene;

        public AppJobTests(BackendFixture backend)
        {
            this.backend = backend;
            // The engine scene is static, so what the previous test left must go before this test
            // builds its own.
            TestScene.Clear();
            // A new folder per test keeps stored data, downloads and saved ticket images of
            // earlier tests out. Start does not change it, so a restart within a test reuses it.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "evtelio-test-" + System.Guid.NewGuid());
            Start();
        }

        /// <summary>
        /// Builds the scene and waits for the intro's data load, as a start does.
        /// </summary>
        private void Start()
        {
            scene = new AppScene();
            TestScene.RunUntil(() => EvtelioGame.Instance.ServiceProxy.IsLoadingReady);
        }

        private void Do(params string[] lines)
        {
            // Lines run in order on the same scene, so each one acts on the screen the one before
            // left shown.
            foreach (var line in lines) Program.Execute(scene, line);
        }

        /// <summary>
        /// Looked up on the screen shown at the time of reading; First throws if that screen has no
        /// BuyButton, failing the test.
        /// </summary>
        private Button BuyButton { get { return scene.Buttons(scene.Shown).First(b => b.name == "BuyButton"); } }

        private MenuSwitcher.Screen Screen { get { return MenuSwitcher.Instance.CurrentScreen; } }

        private string[] Texts(GameObject root)
        {
            return root.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        }

        private string[] ItemTitles()
        {
            // Each item's videoInfo is turned into JSON and its "title" field read, so the lookup
            // works for any item type that serializes a title.
            return scene.Shown.GetComponent<VideoPager>().ActiveGroupLayout.GetComponentsInChildren<lanroLia_VideoObjectClick>()
                .Select(i => (string)JObject.FromObject(i.videoInfo)["title"]).ToArray();
        }

        private GameObject Dialog<T>() where T : MonoBehaviour
        {
            // Null when no dialog is open or the open one is of another type, which the tests use
            // to check that a dialog closed.
            var dialog = Program.OpenDialog() as T;
            return dialog == null ? null : dialog.gameObject;
        }

        private JObject Backend(string request)
        {
            using (var client = new HttpClient())
            {
                // Adds the key with "&" when the request already has a query and "?" otherwise:
                // "rating?id=3" becomes "api/v2/rating?id=3&apikey=test". The call blocks on
                // Result.
                return JObject.Parse(client.GetStringAsync(backend.Server.BaseUrl + "api/v2/" + request + (request.Contains("?") ? "&" : "?") + "apikey=test").Result);
            }
        }

        [Fact]
        public void DataLoadsAndLanguageChoiceOpensMainMenu()
        {
            Assert.Equal(MenuSwitcher.Screen.FreeToUse, Screen);
            Assert.Equal(3, EvtelioGame.Instance.ServiceProxy.AllAvailableProducts.Count);

            Do("click English");

            Assert.Equal(MenuSwitcher.Screen.MainMenue, Screen);
            Assert.Contains("Coasters", Texts(scene.Shown));
            Assert.Contains("screen MainMenue", EvtelioGame.Instance.Analytics.Hits);
        }

        [Fact]
        public void UpdateStatusAtSecondStartLoadsNewRatings()
        {
            // The device id is the rating's user, so the app, asking as this device, gets 0.6 back
            // as its own rating.
            var user = SystemInfo.deviceUniqueIdentifier;
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new System.Collections.Generic.Dictionary<string, string> { { "video", "2" }, { "value", "0.6" }, { "userIdentifier", user } });
                client.PostAsync(backend.Server.BaseUrl + "api/v2/rating?apikey=test", form).Wait();
            }

            // Same data folder: the stored data is up to date, so only the ratings are reloaded.
            TestScene.Clear();
            Start();

            // Only the reload at the second start can bring 0.6, since it was posted straight to
            // the backend.
            TestScene.RunUntil(() => EvtelioGame.Instance.ServiceProxy.AllAvailableProducts.First(p => p.Id == 2).Rating.Own == 0.6f);
        }

        [Fact]
        public void ListsShowCategoriesCoastersAndVideos()
        {
            Do("click English", "click Coasters");
            // Items count from 0: "item 1" opens the second coaster, whose list holds one video.
            Assert.Equal(new[] { "Wooden Coasters", "Launch Coasters" }, ItemTitles());

            Do("item 1");
            Assert.Equal(MenuSwitcher.Screen.VideoSelection, Screen);
            Assert.Equal(new[] { "Rocket POV" }, ItemTitles());

            Do("back", "back", "click Tickets");
            Assert.Equal(new[] { "Thunder Run", "Blue Comet", "Rocket" }, ItemTitles());

            Do("back", "click Events");
            Assert.Equal(new[] { "Night Parade" }, ItemTitles());
        }

        [Fact]
        public void TrailerPlaysToItsEnd()
        {
            Do("click English", "click Coasters", "item 0", "item 0", "click PlayTrailerButton", "click CancelButton");
            Assert.Equal(MenuSwitcher.Screen.VideoPlayer, Screen);
            Assert.True(VideoSetup.Instance.CurrentMediaPlayer.IsPlaying);

            // Enough frames for the trailer to run out, after which the player stops and the
            // detail screen comes back.
            Do("frames 300");

            Assert.Equal(MenuSwitcher.Screen.VideoDetail, Screen);
            Assert.False(VideoSetup.Instance.CurrentMediaPlayer.IsPlaying);
        }

        [Fact]
        public void FullVideoIsCountedRatedAndShared()
        {
            Do("click English", "click Events", "item 0", "click PlayButton", "click CancelButton", "frames 300");
            // Read after the video ended but before any send, as the base for the count checks
            // below.
            var before = (int)Backend("rating?id=3")["count"];
            Assert.Equal(1, PlayerPrefs.GetInt("finishedVideos"));

            // Send is enabled only once the chosen stars differ from the saved rating.
            Do("click AfterVideoSendButton");
            // The count is unchanged, so the press before choosing stars sent nothing.
            Assert.Equal(before, (int)Backend("rating?id=3")["count"]);
            // AfterVideoStarRating2 leads to the own rating 0.6 checked below; ShareButton then
            // starts the share.
            Do("click AfterVideoStarRating2", "click AfterVideoSendButton", "click ShareButton");

            var rating = Backend("rating?id=3&userIdentifier=" + SystemInfo.deviceUniqueIdentifier);
            Assert.Equal(before + 1, (int)rating["count"]);
            Assert.Equal(0.6f, (float)rating["own"]);
            // The share is read from what the activity recorded as started: a chooser whose
            // EXTRA_INTENT holds the ACTION_SEND intent, whose text must be the subject followed
            // by the app link.
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            var intent = (AndroidJavaObject)((AndroidJavaObject)activity.Values["started"]).Values["EXTRA_INTENT"];
            Assert.Equal("ACTION_SEND", intent.Values["action"]);
            Assert.Equal(intent.Values["EXTRA_SUBJECT"] + " https://example.org/app", intent.Values["EXTRA_TEXT"]);
        }

        [Fact]
        public void DownloadThenDelete()
        {
            Do("click English", "click Events", "item 0", "click DownloadButton");
            var product = VideoSetup.Instance.CurrentProduct;
            // Once downloaded, the detail view offers to delete the video.
            TestScene.RunUntil(() => DownloadTools.Instance.IsDownloaded(product) && scene.Buttons(scene.Shown).Any(b => b.name == "DeleteButton"));

            Do("click DeleteButton");

            Assert.False(DownloadTools.Instance.IsDownloaded(product));
        }

        [Fact]
        public void BuyingEndsUnpaid()
        {
            Do("click English", "click Coasters", "item 0", "item 0", "click BuyButton");
            // The store ends every purchase as canceled and prices every product at "-", so no
            // receipt appears, the label reads "Buy for -" and the button can be pressed again.
            Assert.False(EvtelioGame.Instance.Purchaser.ProductList["com.evtelio.video1"].HasReceipt);
            Assert.Contains("Buy for -", Texts(scene.Shown));
            Assert.True(BuyButton.interactable);

            // Three backs lead from the video detail over both lists to the main menu.
            Do("back", "back", "back", "click Tickets", "item 0", "item 0", "click BuyButton");
            Assert.Equal(MenuSwitcher.Screen.TicketDetail, Screen);
            Assert.Empty(VoucherSetup.Instance.AvailableVouchers);
            Assert.True(BuyButton.interactable);
        }

        [Fact]
        public void RestoreFindsNothing()
        {
            Do("click English", "click settingsButton", "click RefreshPurchases");

            Assert.NotNull(Dialog<PopupDialog>());
            // The store's restore reports success without any receipt, so the dialog still opens
            // while no product gains one.
            Assert.DoesNotContain(EvtelioGame.Instance.Purchaser.ProductList.Values, p => p.HasReceipt);
        }

        [Fact]
        public void TicketDetailShowsTheTicket()
        {
            Do("click English", "click Tickets", "item 0");
            Assert.Equal(new[] { "Thunder Run ride photo" }, ItemTitles());

            Do("item 0");

            Assert.Equal(MenuSwitcher.Screen.TicketDetail, Screen);
            Assert.Contains("Your ride on Thunder Run.", Texts(scene.Shown));
        }

        [Fact]
        public void GiftCodeGivesVoucherWithQRCode()
        {
            Do("click English", "click giftCodeButton", "type inputField WELCOME-RIDE", "click sendButton");
            // Joined into one string, so Contains looks for a substring across all texts rather
            // than one whole text equal to it.
            Assert.Contains("Ticket: Thunder Run ride photo", string.Join("\n", Texts(Dialog<PopupDialog>())));

            Do("popup 0", "click vouchersButton", "item 0");

            Assert.Equal(MenuSwitcher.Screen.VoucherDetail, Screen);
            Assert.Contains("Thunder Run", Texts(scene.Shown));
            // The small QR code lives in a private field, read by name; it is set once the detail
            // has built the code.
            Assert.NotNull(TestScene.GetField<Texture2D>(scene.Shown.GetComponent<VouchesContentController>(), "smallQRCodeTexture"));

            Do("click ShowFullscreenQRCode");
            Assert.NotNull(Dialog<QRCodeFullsize>());
            Do("popup 0");
            Assert.Null(Dialog<QRCodeFullsize>());

            // The saved ticket image carries the voucher's QR code.
            Do("click ShareViaEmail");
            var voucher = VoucherSetup.Instance.AvailableVouchers[0];
            using (var image = SkiaSharp.SKBitmap.Decode(Path.Combine(Application.persistentDataPath, "EvtelioTickets", voucher.TicketId + ".jpg")))
            {
                // The red channel of each pixel serves as gray level, which fits a black and white
                // code.
                var luminance = new ZXing.RGBLuminanceSource(image.Pixels.Select(p => p.Red).ToArray(), image.Width, image.Height, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
                var code = new ZXing.QrCode.QRCodeReader().decode(new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(luminance)));
                Assert.Equal(VoucherSetup.Instance.GetPurchaseIdFromVoucher(voucher), code.Text);
            }
        }

        [Theory]
        [InlineData("USED-ALREADY", "This code was already redeemed.")]
        [InlineData("OLD-SEASON", "This code has expired.")]
        [InlineData("NO-SUCH-CODE", "This code is not known.")]
        public void GiftCodeRefused(string code, string message)
        {
            Do("click English", "click giftCodeButton", "type inputField " + code, "click sendButton");

            Assert.Contains(message, Texts(Dialog<PopupDialog>()));
            Assert.Empty(VoucherSetup.Instance.AvailableVouchers);
        }

        [Fact]
        public void GiftCodeAfterAFailedSendAndForAnUnknownTicket()
        {
            Do("click English", "click giftCodeButton");
            // No backend answers: the send fails, and the next one still goes out.
            var backendUrl = System.Environment.GetEnvironmentVariable("EVTELIO_BACKEND_URL");
            // A port found free, so nothing answers there and the send fails.
            System.Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", "http://127.0.0.1:" + Evtelio.Backend.BackendServer.FreePort() + "/");
            try
            {
                Do("type inputField PARK-DAY", "click sendButton");
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("EVTELIO_BACKEND_URL", backendUrl);
            }
            Assert.Null(Dialog<PopupDialog>());

            // The code's ticket is not among the loaded ones: its video is still given and shown.
            EvtelioGame.Instance.ServiceProxy.AvailableTickets.RemoveAll(t => t.Id == 1);
            Do("type inputField PARK-DAY", "click sendButton");

            Assert.Contains("Video: Rocket POV", string.Join("\n", Texts(Dialog<PopupDialog>())));
            Assert.Empty(VoucherSetup.Instance.AvailableVouchers);
        }

        [Fact]
        public void PreviewSwitchesAgainAfterTheMenuWasHidden()
        {
            var switcher = MenuSwitcher.Instance.GetComponent<PreviewImageSwitcher>();
            var product = EvtelioGame.Instance.ServiceProxy.AllAvailableProducts[0];
            switcher.SwitchToVideo(product);
            Assert.True(switcher.SwitchToVideoAsync(product));

            // Deactivating and activating runs the switcher's disable and enable handling; the
            // async switch must still report true afterwards.
            switcher.gameObject.SetActive(false);
            switcher.gameObject.SetActive(true);

            Assert.True(switcher.SwitchToVideoAsync(product));
        }

        [Fact]
        public void EmptyGiftCodeIsNotSent()
        {
            // "type inputField" with no text leaves the field empty; the send must then show no
            // dialog and stay on the gift code screen.
            Do("click English", "click giftCodeButton", "type inputField", "click sendButton");

            Assert.Null(Dialog<PopupDialog>());
            Assert.Equal(MenuSwitcher.Screen.GiftCode, Screen);
        }

        [Fact]
        public void LanguageChangesTextsAndRequests()
        {
            Do("click German");
            Assert.Contains("Achterbahnen", Texts(scene.Shown));
            Do("click giftCodeButton", "type inputField NO-SUCH-CODE", "click sendButton");

            Assert.Contains("Dieser Code ist unbekannt.", Texts(Dialog<PopupDialog>()));
            // A request made after the choice carries the language in its path, "/de" for German.
            Assert.EndsWith("/de", new Evtelio.Services.Requests.ProductsGetRequest().PathUrl);
        }

        [Fact]
        public void SettingsMuteCardboardAndImpressum()
        {
            Do("click English", "click settingsButton", "click Mute");
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(1, PlayerPrefs.GetInt("mute"));
            Do("click Mute", "click Impressum", "click btnAgb");
            Assert.Equal(MenuSwitcher.Screen.Impressum, Screen);
            Assert.Contains("Terms and conditions.", Texts(scene.Shown));

            Do("back", "back", "click cardboardQuestion", "popup 0");

            Assert.Equal(lanroLia_CameraManager.SupportedCameraTypes.Cardboard, lanroLia_CameraManager.CurrentDeviceUSED);
            Assert.Equal(1, PlayerPrefs.GetInt("persistentCardboardMode"));
        }
    }
}
