using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.Online.Client
{
    /// <summary>
    /// The setting that points the game's online host names at another machine (a local stand-in):
    /// SYVOTIX_ONLINE_ORIGIN (e.g. http://127.0.0.1:5180) takes every request for syvotix.ru,
    /// syvotix.example and its subdomains; SYVOTIX_ROOM_GATEWAY (e.g. ws://127.0.0.1:7777) takes
    /// the room sockets of game.syvotix.example. Unset, nothing is changed.
    /// </summary>
    public static class OnlineHostOverride
    {
        public static Uri Origin => Read("SYVOTIX_ONLINE_ORIGIN", "http", "https");
        public static Uri RoomGateway => Read("SYVOTIX_ROOM_GATEWAY", "ws", "wss");

        static Uri Read(string name, string plain, string secure)
        {
            string text = Environment.GetEnvironmentVariable(name);
            return Uri.TryCreate(text, UriKind.Absolute, out Uri uri) && (uri.Scheme == plain || uri.Scheme == secure) ? uri : null;
        }

        public static bool GameHost(string host) =>
            host == "syvotix.ru" || host == "syvotix.example" || host.EndsWith(".syvotix.example", StringComparison.Ordinal);

        /// <summary>A room socket address: the gateway's /room for game.syvotix.example, else unchanged.</summary>
        public static string Socket(string address)
        {
            Uri gateway = RoomGateway;
            if (gateway == null || !Uri.TryCreate(address, UriKind.Absolute, out Uri uri) || !GameHost(uri.Host)) return address;
            return new UriBuilder(gateway) { Path = "/room" }.Uri.ToString();
        }

        public static HttpMessageHandler Wrap(HttpMessageHandler inner) => new Redirect(inner);

        sealed class Redirect : DelegatingHandler
        {
            public Redirect(HttpMessageHandler inner) : base(inner) { }
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Uri origin = Origin;
                if (origin != null && request.RequestUri != null && GameHost(request.RequestUri.Host))
                    request.RequestUri = new Uri(origin, request.RequestUri.PathAndQuery);
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
