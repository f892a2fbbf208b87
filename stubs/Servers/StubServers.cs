// Stands in for the studio's backend hosts as a whole: starts/stops the consent server and the receipt validation server on 127.0.0.1, reads their settings, and is the stubs' servers entry point.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn.Servers
{
    /// <summary>Settings of the server stand-ins (environment variables, or StandIn.Engine.Settings in-process).</summary>
    public static class ServerSettings
    {
        public const int DefaultConsentPort = 8711;
        public const int DefaultReceiptPort = 8712;
        public const string DefaultReceiptKey = "dalravo-standin-receipt-key";

        /// <summary>STANDIN_CONSENT_PORT, default 8711.</summary>
        public static int ConsentPort => StandIn.Engine.SettingInt("STANDIN_CONSENT_PORT", DefaultConsentPort);
        /// <summary>STANDIN_RECEIPT_PORT, default 8712.</summary>
        public static int ReceiptPort => StandIn.Engine.SettingInt("STANDIN_RECEIPT_PORT", DefaultReceiptPort);
        /// <summary>STANDIN_RECEIPT_KEY: shared secret of the receipt request encryption (the game's IAPServerValidatorSettings.securityKey).</summary>
        public static string ReceiptKey => StandIn.Engine.Setting("STANDIN_RECEIPT_KEY", DefaultReceiptKey);

        /// <summary>A yes/no setting of the engine stand-in: 1/true/yes/on or 0/false/no/off.</summary>
        public static bool GetBool(string name, bool defaultValue)
        {
            switch ((StandIn.Engine.Setting(name) ?? "").Trim().ToLowerInvariant())
            {
                case "1": case "true": case "yes": case "on": return true;
                case "0": case "false": case "no": case "off": return false;
                default: return defaultValue;
            }
        }
    }

    /// <summary>One HTTP request as the server stand-ins see it.</summary>
    public sealed class ServerRequest
    {
        public string Method;
        public string Path;
        public string RawQuery;
        public NameValueCollection Query;
        public string Body;
        public string ContentType;
    }

    /// <summary>One HTTP answer: status code and JSON body (null for no body).</summary>
    public sealed class ServerResponse
    {
        public int StatusCode;
        public string Body;
        public string ContentType = "application/json; charset=utf-8";

        public static ServerResponse Json(int statusCode, JsonNode body)
        {
            return new ServerResponse { StatusCode = statusCode, Body = body == null ? null : body.ToJsonString() };
        }
    }

    /// <summary>HttpListener loop bound to 127.0.0.1 only; subclasses answer requests.</summary>
    public abstract class LoopbackHttpServer : IDisposable
    {
        private readonly object runLock = new object();
        private HttpListener listener;
        private Task loop;

        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port;
        public bool IsRunning { get { lock (runLock) return listener != null && listener.IsListening; } }

        /// <summary>Starts listening on http://127.0.0.1:port/ (port 0: a free port). Returns the port.</summary>
        public int Start(int port = 0)
        {
            lock (runLock)
            {
                if (listener != null) return Port;
                OnStarting();
                int attempts = port == 0 ? 5 : 1;
                for (int i = 0; ; i++)
                {
                    int chosen = port == 0 ? FreeLoopbackPort() : port;
                    var l = new HttpListener();
                    l.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
                    try
                    {
                        l.Start();
                    }
                    catch (HttpListenerException) when (i + 1 < attempts)
                    {
                        l.Close();
                        continue;
                    }
                    listener = l;
                    Port = chosen;
                    break;
                }
                var current = listener;
                loop = Task.Run(() => Loop(current));
                return Port;
            }
        }

        public void Stop()
        {
            HttpListener l;
            Task t;
            lock (runLock)
            {
                l = listener;
                t = loop;
                listener = null;
                loop = null;
            }
            if (l == null) return;
            try { l.Stop(); } catch (ObjectDisposedException) { }
            try { l.Close(); } catch (ObjectDisposedException) { }
            try { t?.Wait(2000); } catch (AggregateException) { }
        }

        public void Dispose() => Stop();

        protected virtual void OnStarting() { }

        protected abstract ServerResponse Handle(ServerRequest request);

        private async Task Loop(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await l.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!l.IsListening)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    if (!l.IsListening) return;
                    continue;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            ServerResponse response;
            try
            {
                var req = context.Request;
                string body = string.Empty;
                if (req.HasEntityBody)
                {
                    using (var reader = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8))
                        body = reader.ReadToEnd();
                }
                string rawQuery = req.Url.Query.StartsWith("?") ? req.Url.Query.Substring(1) : req.Url.Query;
                var request = new ServerRequest
                {
                    Method = req.HttpMethod.ToUpperInvariant(),
                    Path = NormalizePath(req.Url.AbsolutePath),
                    RawQuery = rawQuery,
                    Query = req.QueryString,
                    Body = body,
                    ContentType = req.ContentType,
                };
                response = Handle(request);
            }
            catch (Exception e)
            {
                response = new ServerResponse { StatusCode = 500, Body = "internal error: " + e.Message, ContentType = "text/plain; charset=utf-8" };
            }

            try
            {
                var resp = context.Response;
                resp.StatusCode = response.StatusCode;
                byte[] bytes = response.Body == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(response.Body);
                if (response.Body != null) resp.ContentType = response.ContentType;
                resp.ContentLength64 = bytes.Length;
                if (bytes.Length > 0) resp.OutputStream.Write(bytes, 0, bytes.Length);
                resp.OutputStream.Close();
                resp.Close();
            }
            catch (Exception)
            {
                // client went away
            }
        }

        private static string NormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path)) return "/";
            path = path.TrimEnd('/');
            return path.Length == 0 ? "/" : path;
        }

        private static int FreeLoopbackPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }

    /// <summary>The server stand-ins of this process.</summary>
    public static class StubServers
    {
        private static readonly object gate = new object();

        public static ConsentServer Consent { get; private set; }
        public static ReceiptServer Receipt { get; private set; }

        /// <summary>Starts both servers on 127.0.0.1 (ports STANDIN_CONSENT_PORT, STANDIN_RECEIPT_PORT). Running ones stay.</summary>
        public static void StartAll()
        {
            lock (gate)
            {
                if (Consent == null) Consent = new ConsentServer();
                if (Receipt == null) Receipt = new ReceiptServer();
                if (!Consent.IsRunning) Consent.Start(ServerSettings.ConsentPort);
                try
                {
                    if (!Receipt.IsRunning) Receipt.Start(ServerSettings.ReceiptPort);
                }
                catch
                {
                    Consent.Stop();
                    throw;
                }
            }
        }

        public static void StopAll()
        {
            lock (gate)
            {
                Consent?.Stop();
                Receipt?.Stop();
            }
        }
    }

    /// <summary>`dotnet run --project stubs`: runs both server stand-ins until killed.</summary>
    public static class ServersProgram
    {
        public static int Main(string[] args)
        {
            try
            {
                StubServers.StartAll();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("could not start the servers: " + e.Message);
                return 1;
            }

            Console.WriteLine("consent server on " + StubServers.Consent.BaseUrl);
            Console.WriteLine("receipt server on " + StubServers.Receipt.BaseUrl);
            Console.Out.Flush();

            var stop = new ManualResetEventSlim(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, ctx => { ctx.Cancel = true; stop.Set(); }))
                stop.Wait();

            StubServers.StopAll();
            return 0;
        }
    }
}
