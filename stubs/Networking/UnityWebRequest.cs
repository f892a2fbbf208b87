// Stands in for Unity's UnityEngine.Networking web requests (UnityWebRequest, download and upload handlers): real HTTP through HttpClient, the game's fixed hosts pointed at this machine by StandIn.Servers.HostMap.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using StandIn.Servers;

namespace UnityEngine.Networking
{
    /// <summary>
    /// One HTTP request. Send()/SendWebRequest() run it on a background task with a shared HttpClient; the answer is
    /// handed to the main loop (StandIn.Engine.Post), where isDone, responseCode, error and the download handler
    /// change and the returned operation completes. The URL goes through HostMap.Rewrite; only loopback hosts are
    /// contacted (any other host fails as a network error, "Cannot resolve destination host").
    /// </summary>
    public partial class UnityWebRequest
    {
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler
        {
            UseProxy = false,
            AllowAutoRedirect = true,
            MaxAutomaticRedirections = 32,
            UseCookies = false,
        })
        {
            Timeout = Timeout.InfiniteTimeSpan,
        };

        private readonly List<KeyValuePair<string, string>> m_Headers = new List<KeyValuePair<string, string>>();
        private bool m_Sent;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>Seconds; 0 waits without limit.</summary>
        public int timeout { get; set; }

        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            // Only an empty name and an already-sent request are refused here; Unity's
            // SetRequestHeader also throws for headers it sets itself, such as Host.
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            m_Headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin a request more than once");
            m_Sent = true;

            var operation = new UnityWebRequestAsyncOperation();
            string target = HostMap.Rewrite(url);
            string verb = string.IsNullOrEmpty(method) ? "GET" : method.ToUpperInvariant();
            byte[] body = uploadHandler?.m_Data;
            var headers = m_Headers.ToArray();
            int seconds = timeout;

            Engine.BeginExternal();
            Task.Run(async () =>
            {
                Outcome outcome;
                try
                {
                    outcome = await Perform(target, verb, body, headers, seconds).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    outcome = Outcome.NetworkError("Unknown Error: " + e.Message);
                }
                Engine.Post(() => Complete(outcome, operation));
                Engine.EndExternal();
            });
            return operation;
        }

        private void Complete(Outcome outcome, UnityWebRequestAsyncOperation operation)
        {
            responseCode = outcome.Code;
            isNetworkError = outcome.IsNetworkError;
            error = outcome.Error;
            if (downloadHandler != null) downloadHandler.m_Data = outcome.Body ?? Array.Empty<byte>();
            isDone = true;
            operation.MarkDone();
        }

        private sealed class Outcome
        {
            public long Code;
            public bool IsNetworkError;
            public string Error;
            public byte[] Body;

            public static Outcome NetworkError(string message) => new Outcome { IsNetworkError = true, Error = message };
        }

        private static async Task<Outcome> Perform(string target, string verb, byte[] body, KeyValuePair<string, string>[] headers, int seconds)
        {
            if (!Uri.TryCreate(target, UriKind.Absolute, out Uri uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                return Outcome.NetworkError("Malformed URL");
            if (!IsLoopback(uri))
                return Outcome.NetworkError("Cannot resolve destination host");

            using (var request = new HttpRequestMessage(new HttpMethod(verb), uri))
            using (var cts = seconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(seconds)) : new CancellationTokenSource())
            {
                if (body != null) request.Content = new ByteArrayContent(body);
                foreach (var header in headers)
                {
                    if (request.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
                    if (request.Content == null) continue; // a content header (Content-Type) without a body is not sent
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                if (request.Content != null && request.Content.Headers.ContentType == null)
                    request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                try
                {
                    using (var response = await s_Client.SendAsync(request, HttpCompletionOption.ResponseContentRead, cts.Token).ConfigureAwait(false))
                    {
                        byte[] data = await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                        int code = (int)response.StatusCode;
                        return new Outcome
                        {
                            Code = code,
                            Body = data,
                            Error = code >= 400 ? "HTTP/1.1 " + code + " " + (response.ReasonPhrase ?? ((HttpStatusCode)code).ToString()) : null,
                        };
                    }
                }
                catch (OperationCanceledException)
                {
                    return Outcome.NetworkError("Request timeout");
                }
                catch (HttpRequestException)
                {
                    return Outcome.NetworkError("Cannot connect to destination host");
                }
            }
        }

        private static bool IsLoopback(Uri uri)
        {
            if (uri.IsLoopback) return true;
            return IPAddress.TryParse(uri.Host.Trim('[', ']'), out IPAddress address) && IPAddress.IsLoopback(address);
        }
    }

    /// <summary>The operation a sent UnityWebRequest returns; a coroutine yielding it resumes when the answer is in.</summary>
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    /// <summary>Receives the response body.</summary>
    public partial class DownloadHandler
    {
        internal byte[] m_Data;

        /// <summary>The body as UTF-8 text (null before the answer).</summary>
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }

    /// <summary>Supplies the request body.</summary>
    public partial class UploadHandler
    {
        internal byte[] m_Data;
    }

    public partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            // The array is kept, not copied, so changes made to it before the send reach the
            // request body; Unity copies the data into the handler when the handler is made.
            m_Data = data;
        }
    }
}
