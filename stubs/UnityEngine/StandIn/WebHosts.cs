// Stand-in for the Unity engine: where the stand-in's web requests go for a host that the code
// names but that is not reachable here (a setting of the host, as a device's hosts file would be).
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class WebHosts
    {
        private static readonly Dictionary<string, string> s_Hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Requests to http://host/path go to baseUrl/path instead.
        /// </summary>
        public static void Map(string host, string baseUrl)
        {
            lock (s_Hosts)
            {
                s_Hosts[host] = baseUrl.TrimEnd('/');
            }
        }

        internal static string Resolve(string url)
        {
            Uri uri;
            string baseUrl;
            lock (s_Hosts)
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || !s_Hosts.TryGetValue(uri.Host, out baseUrl))
                {
                    return url;
                }
            }
            return baseUrl + uri.PathAndQuery;
        }
    }
}
