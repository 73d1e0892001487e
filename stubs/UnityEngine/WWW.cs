// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient, finished on a worker
// thread and polled by the coroutines that yield it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private static int pending;
        internal static int Pending { get { return pending; } }

        private volatile bool done;
        private long received, total = -1;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public WWW(string url) : this(url, null, null, "GET") { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers, "POST") { }
        public WWW(string url, byte[] postData) : this(url, postData, null, "POST") { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, postData == null ? "GET" : "POST") { }
        public WWW(string url, WWWForm form, Dictionary<string, string> headers) : this(url, form.data, headers, "POST") { }

        /// <summary>Unity's WWW picks POST when there is a body; an X-HTTP-Method-Override header picks PUT or DELETE.</summary>
        private WWW(string url, byte[] body, Dictionary<string, string> headers, string method)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            string overrideMethod;
            // The request itself is sent with the overriding method, and the header is still added
            // below, whereas Unity's WWW sends only GET or POST and passes this header on as
            // given.
            if (headers != null && headers.TryGetValue("X-HTTP-Method-Override", out overrideMethod)) method = overrideMethod;
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
                // A body always goes out as form-urlencoded, and a Content-Type in the caller's
                // headers is skipped below, unlike Unity's WWW, which sends the Content-Type
                // passed in the headers.
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                    if (h.Key != "Content-Type") request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Interlocked.Increment(ref pending);
            client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token).ContinueWith(t => Finish(t));
        }

        private async void Finish(System.Threading.Tasks.Task<HttpResponseMessage> t)
        {
            try
            {
                var response = t.Result;
                var h = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase } };
                foreach (var header in response.Headers.Concat(response.Content.Headers)) h[header.Key.ToUpperInvariant()] = string.Join(",", header.Value);
                responseHeaders = h;
                total = response.Content.Headers.ContentLength ?? -1;
                var stream = await response.Content.ReadAsStreamAsync();
                var buffer = new System.IO.MemoryStream();
                var chunk = new byte[16384];
                int n;
                while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                {
                    buffer.Write(chunk, 0, n);
                    Interlocked.Add(ref received, n);
                }
                bytes = buffer.ToArray();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
                bytes = new byte[0];
            }
            Interlocked.Decrement(ref pending);
            done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return done && bytes != null ? Encoding.UTF8.GetString(bytes) : string.Empty; } }
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref received); } }
        public float progress { get { return done ? 1f : total > 0 ? (float)Interlocked.Read(ref received) / total : 0f; } }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (bytes != null) t.LoadImage(bytes);
                return t;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public void Dispose() { if (!done) cancel.Cancel(); }
    }
}
