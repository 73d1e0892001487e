// Stand-in for the app's REST backend, which cannot be had here: a small HTTP server on loopback.
// It answers api/v2/{RequestId}[/{lang}] from the JSON data files it ships (the app's mockup files
// and Coupons.json), refuses requests without an apikey, stores posted ratings and claimed
// coupons in memory, and serves the placeholder image and video under files/.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtelio.Backend
{
    public class BackendServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataPath;
        private readonly object dataLock = new object();
        private readonly JArray categories, parks, coasters, products, tickets, coupons;
        private readonly JObject updateStatus;
        // Own ratings per user and video.
        private readonly Dictionary<string, float> ownRatings = new Dictionary<string, float>();

        public BackendServer(int port, string dataPath = null)
        {
            this.dataPath = dataPath ?? Path.Combine(AppContext.BaseDirectory, "BackendData");
            BaseUrl = "http://127.0.0.1:" + port + "/";
            categories = (JArray)Load("Categories.json");
            parks = (JArray)Load("Parks.json")["parks"];
            coasters = (JArray)Load("Coasters.json")["coasters"];
            products = (JArray)Load("Products.json")["videos"];
            tickets = (JArray)Load("Tickets.json")["tickets"];
            updateStatus = (JObject)Load("UpdateStatus.json");
            coupons = (JArray)Load("Coupons.json");
            listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; private set; }

        /// <summary>
        /// A loopback port nothing listens on now.
        /// </summary>
        public static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static void Main(string[] args)
        {
            using (var server = new BackendServer(args.Length > 0 ? int.Parse(args[0]) : 8080))
            {
                server.Start();
                Console.WriteLine("Backend stand-in listening on " + server.BaseUrl);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private JToken Load(string file)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(dataPath, file)));
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context = null;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                // a request the client gave up on
            }
            if (!listener.IsListening) return;
            listener.BeginGetContext(OnContext, null);
            if (context == null) return;

            try
            {
                lock (dataLock)
                {
                    Handle(context);
                }
            }
            catch (Exception e)
            {
                Send(context, 500, new JObject { ["error"] = e.Message });
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            if (segments.Length == 2 && segments[0] == "files")
            {
                SendFile(context, Path.Combine(dataPath, "files", Path.GetFileName(segments[1])));
                return;
            }
            if (segments.Length < 3 || segments[0] != "api" || segments[1] != "v2")
            {
                Send(context, 404, new JObject { ["error"] = "unknown path" });
                return;
            }

            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            if (string.IsNullOrEmpty(query["apikey"]))
            {
                Send(context, 401, new JObject { ["error"] = "apikey missing" });
                return;
            }

            var form = new NameValueCollection();
            if (context.Request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
            }

            var userId = query["userIdentifier"];
            switch (context.Request.HttpMethod + " " + segments[2])
            {
                case "GET categories": SendList(context, query, categories, null); break;
                case "GET category": SendItem(context, query, categories); break;
                case "GET parks": SendList(context, query, parks, "parks"); break;
                case "GET park": SendItem(context, query, parks); break;
                case "GET coasters": SendList(context, query, coasters, "coasters"); break;
                case "GET coaster": SendItem(context, query, coasters); break;
                case "GET videos": SendList(context, query, new JArray(products.Select(p => WithOwnRating(p, userId))), "videos"); break;
                case "GET video": SendItem(context, query, new JArray(products.Select(p => WithOwnRating(p, userId)))); break;
                case "GET tickets": SendList(context, query, tickets, "tickets"); break;
                case "GET ticket": SendItem(context, query, tickets); break;
                case "GET ratings": SendList(context, query, Ratings(userId), "ratings"); break;
                case "GET rating": SendItem(context, query, Ratings(userId), "video"); break;
                case "GET update_status": Send(context, 200, updateStatus); break;
                case "POST rating": PostRating(context, form); break;
                case "POST claim_coupon": ClaimCoupon(context, form); break;
                default: Send(context, 404, new JObject { ["error"] = "unknown request " + segments[2] }); break;
            }
        }

        private JObject WithOwnRating(JToken product, string userId)
        {
            var copy = (JObject)product.DeepClone();
            copy["ratings"] = Rating(product, userId);
            return copy;
        }

        private JObject Rating(JToken product, string userId)
        {
            var rating = (JObject)product["ratings"].DeepClone();
            float own;
            if (userId != null && ownRatings.TryGetValue(userId + "/" + product["id"], out own))
            {
                rating["own"] = own;
            }
            return rating;
        }

        private JArray Ratings(string userId)
        {
            return new JArray(products.Select(p => Rating(p, userId)));
        }

        /// <summary>
        /// Stores the user's value for the video: a first rating adds to the count, a new value from
        /// the same user replaces the old one in the sum.
        /// </summary>
        private void PostRating(HttpListenerContext context, NameValueCollection form)
        {
            var product = products.FirstOrDefault(p => (string)p["id"] == form["video"]);
            float value;
            if (product == null || string.IsNullOrEmpty(form["userIdentifier"]) ||
                !float.TryParse(form["value"], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                Send(context, 400, new JObject { ["error"] = "video, value and userIdentifier are needed" });
                return;
            }

            var key = form["userIdentifier"] + "/" + product["id"];
            var rating = (JObject)product["ratings"];
            float old;
            if (ownRatings.TryGetValue(key, out old))
            {
                rating["sum"] = (float)rating["sum"] - old + value;
            }
            else
            {
                rating["sum"] = (float)rating["sum"] + value;
                rating["count"] = (int)rating["count"] + 1;
            }
            rating["average"] = (float)rating["sum"] / (int)rating["count"];
            ownRatings[key] = value;
            Send(context, 200, Rating(product, form["userIdentifier"]));
        }

        /// <summary>
        /// An unclaimed, unexpired code is accepted once and gives its rewards; a claimed, an expired
        /// and an unknown code are refused with their status.
        /// </summary>
        private void ClaimCoupon(HttpListenerContext context, NameValueCollection form)
        {
            var coupon = coupons.FirstOrDefault(c => (string)c["code"] == form["couponCode"]);
            string status;
            if (coupon == null) status = "MissingCode";
            else if ((bool)coupon["claimed"]) status = "Claimed";
            else if ((long)coupon["expires"] < DateTimeOffset.UtcNow.ToUnixTimeSeconds()) status = "Expired";
            else status = "Accepted";

            var answer = new JObject { ["success"] = status == "Accepted", ["status"] = status };
            if (status == "Accepted")
            {
                coupon["claimed"] = true;
                answer["rewards"] = coupon["rewards"];
            }
            Send(context, 200, answer);
        }

        private void SendList(HttpListenerContext context, NameValueCollection query, JArray items, string key)
        {
            int limit;
            var page = int.TryParse(query["limit"], out limit) ? new JArray(items.Take(limit)) : items;
            if (key == null)
            {
                Send(context, 200, page);
                return;
            }
            Send(context, 200, new JObject { ["page"] = 1, ["limit"] = page.Count, ["total"] = items.Count, [key] = page });
        }

        private void SendItem(HttpListenerContext context, NameValueCollection query, JArray items, string idKey = "id")
        {
            var item = items.FirstOrDefault(i => (string)i[idKey] == query["id"]);
            if (item == null)
            {
                Send(context, 404, new JObject { ["error"] = "no item with id " + query["id"] });
                return;
            }
            Send(context, 200, item);
        }

        private void Send(HttpListenerContext context, int status, JToken body)
        {
            // The data names its own files under http://localhost/; they are served from here.
            var text = body.ToString(Formatting.None).Replace("http://localhost/", BaseUrl);
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private void SendFile(HttpListenerContext context, string path)
        {
            if (!File.Exists(path))
            {
                Send(context, 404, new JObject { ["error"] = "no file" });
                return;
            }
            var bytes = File.ReadAllBytes(path);
            context.Response.StatusCode = 200;
            context.Response.ContentLength64 = bytes.Length;
            if (context.Request.HttpMethod != "HEAD") context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
