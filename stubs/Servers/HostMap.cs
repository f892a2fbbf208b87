// Stands in for DNS of the game's fixed backend hosts (consent.example, store.example): points their URLs at the local server stand-ins.
using System;
using System.Collections.Generic;

namespace StandIn.Servers
{
    /// <summary>
    /// Host name -> base URL map. Setting STANDIN_HOST_MAP: "host=baseUrl;host=baseUrl", default
    /// "consent.example=http://127.0.0.1:{STANDIN_CONSENT_PORT}; store.example=http://127.0.0.1:{STANDIN_RECEIPT_PORT}".
    /// In-process Set() entries win over the setting.
    /// </summary>
    public static class HostMap
    {
        public const string ConsentHost = "consent.example";
        public const string StoreHost = "store.example";

        private static readonly object gate = new object();
        private static readonly Dictionary<string, string> overrides = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Points host at baseUrl (e.g. a test's server on its own port); baseUrl null removes the entry.</summary>
        public static void Set(string host, string baseUrl)
        {
            lock (gate)
            {
                if (baseUrl == null) overrides.Remove(host);
                else overrides[host] = baseUrl;
            }
        }

        /// <summary>The map in effect.</summary>
        public static IReadOnlyDictionary<string, string> Current
        {
            get
            {
                var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string setting = StandIn.Engine.Setting("STANDIN_HOST_MAP", null) ?? DefaultSetting();
                foreach (string entry in setting.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = entry.IndexOf('=');
                    if (eq <= 0) continue;
                    string host = entry.Substring(0, eq).Trim();
                    string target = entry.Substring(eq + 1).Trim();
                    if (host.Length > 0 && target.Length > 0) map[host] = target;
                }
                lock (gate)
                {
                    foreach (var pair in overrides) map[pair.Key] = pair.Value;
                }
                return map;
            }
        }

        public static string DefaultSetting()
        {
            return ConsentHost + "=http://127.0.0.1:" + ServerSettings.ConsentPort + ";"
                 + StoreHost + "=http://127.0.0.1:" + ServerSettings.ReceiptPort;
        }

        /// <summary>
        /// Replaces scheme, host and port of url by the mapped base URL, keeping path, query and fragment
        /// as written ("https://consent.example/v1?api_key=k" -> "http://127.0.0.1:8711/v1?api_key=k").
        /// URLs of hosts not in the map come back unchanged.
        /// </summary>
        public static string Rewrite(string url)
        {
            if (string.IsNullOrEmpty(url)) return url;
            int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd <= 0) return url;
            int authorityStart = schemeEnd + 3;
            int authorityEnd = url.IndexOfAny(new[] { '/', '?', '#' }, authorityStart);
            if (authorityEnd < 0) authorityEnd = url.Length;

            string authority = url.Substring(authorityStart, authorityEnd - authorityStart);
            int at = authority.LastIndexOf('@');
            if (at >= 0) authority = authority.Substring(at + 1);
            string host = authority;
            int colon = host.LastIndexOf(':');
            if (colon >= 0 && host.IndexOf(']') < colon) host = host.Substring(0, colon);

            if (!Current.TryGetValue(host, out string target)) return url;

            string rest = url.Substring(authorityEnd);
            if (rest.Length == 0 || rest[0] != '/') rest = "/" + rest;
            return target.TrimEnd('/') + rest;
        }
    }
}
