// A plain stand-in for the Unity engine's WWW and WWWForm: a real HTTP request through .NET's
// HttpClient. The proxy named by http_proxy is used when it is set. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();
        static readonly List<WWW> pending = new List<WWW>();
        readonly Task request;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            request = Send(url, postData, headers ?? new Dictionary<string, string>());
            lock (pending) pending.Add(this);
        }

        public string url { get; }
        public bool isDone { get { return request.IsCompleted; } }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

        /// <summary>The picture's size from a PNG body; any other body gives an 8x8 texture.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                // Only PNG is recognised here, and only its width and height are read from the
                // header; Unity also decodes JPEG bodies and loads the pixels.
                bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                if (!png) return new Texture2D(8, 8) { name = url };
                return new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) { name = url };
            }
        }

        static int BigEndian(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

        static HttpClient Client()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            lock (clients)
            {
                HttpClient client;
                if (!clients.TryGetValue(proxy, out client))
                {
                    HttpClientHandler handler = new HttpClientHandler { AutomaticDecompression = DecompressionMethods.None };
                    handler.UseProxy = proxy.Length > 0;
                    if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
                    // The 20-second timeout belongs to this stub; Unity's WWW has no timeout.
                    client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(20) };
                    clients[proxy] = client;
                }
                return client;
            }
        }

        async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) message.Content = new ByteArrayContent(postData);
                foreach (KeyValuePair<string, string> h in headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage response = await Client().SendAsync(message).ConfigureAwait(false))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
                        responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        /// <summary>Lets requests in flight finish before the game clock moves on.</summary>
        internal static void WaitForPending()
        {
            WWW[] waiting;
            lock (pending)
            {
                waiting = pending.ToArray();
                pending.Clear();
            }
            foreach (WWW w in waiting) w.request.Wait(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it aborts a download still in
        /// progress.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
