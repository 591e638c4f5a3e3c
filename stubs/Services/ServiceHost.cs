// Replacement for the web services MelraRen calls: OpenWeatherMap (forecasts), Google Geocoding,
// Google Elevation and the NOAA declination calculator. This file is the host: it serves the
// four replacements over HTTP on 127.0.0.1 and routes the app's https URLs to them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace MelraRen.Services
{
    /// <summary>
    /// Starts the replacement services (once per process) and routes the real hosts to them with
    /// WebRequest.RegisterPrefix, so the app's WebRequest.Create("https://...") calls reach them
    /// with their URLs unchanged.
    /// </summary>
    public static class ServiceHost
    {
        /// <summary>Setting that points the routes at another running instance.</summary>
        public const string EnvironmentVariable = "MELRAREN_SERVICES";

        /// <summary>The URL prefixes routed to the replacements.</summary>
        public static readonly string[] RoutedPrefixes =
        {
            "https://api.openweathermap.org/",
            "https://maps.googleapis.com/",
            "https://www.ngdc.noaa.gov/",
        };

        /// <summary>The clock the forecasts and the declination date read. A test may fix it.</summary>
        public static Func<DateTime> UtcNow = () => DateTime.UtcNow;

        static readonly object gate = new object();
        static readonly RouteCreator creator = new RouteCreator();
        static bool registered;
        static HttpListener listener;
        static string startedUrl;

        /// <summary>The base url the routes point at, or null before Route.</summary>
        public static string RoutedTo => creator.Target;

        /// <summary>
        /// Starts the services on http://127.0.0.1:(free port)/ and returns that base url. Later
        /// calls return the same url.
        /// </summary>
        public static string Start()
        {
            lock (gate)
            {
                for (int attempt = 0; startedUrl == null; attempt++)
                {
                    TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                    probe.Start();
                    int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                    probe.Stop();

                    string url = "http://127.0.0.1:" + port + "/";
                    HttpListener candidate = new HttpListener();
                    candidate.Prefixes.Add(url);
                    try
                    {
                        candidate.Start();
                    }
                    catch (HttpListenerException) when (attempt < 5)
                    {
                        // The port was taken between the probe and the start: try another.
                        candidate.Close();
                        continue;
                    }
                    listener = candidate;
                    startedUrl = url;
                    Task.Run(() => Listen(candidate));
                }
                return startedUrl;
            }
        }

        /// <summary>
        /// Routes the three real hosts to baseUrl: a WebRequest.Create on a URL under one of them
        /// makes an HttpWebRequest for baseUrl + the URL's path and query. Calling it again moves
        /// the routes.
        /// </summary>
        public static void Route(string baseUrl)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
                throw new ArgumentException("A base url is needed, such as http://127.0.0.1:5000/", nameof(baseUrl));
            Uri checkedUrl = new Uri(baseUrl.Trim(), UriKind.Absolute);
            lock (gate)
            {
                creator.Target = checkedUrl.GetLeftPart(UriPartial.Path).TrimEnd('/');
                if (!registered)
                {
                    foreach (string prefix in RoutedPrefixes)
                        WebRequest.RegisterPrefix(prefix, creator);
                    registered = true;
                }
            }
        }

        /// <summary>
        /// Routes to the instance named by MELRAREN_SERVICES when it is set, otherwise starts the
        /// services here and routes to them. Returns the base url in use.
        /// </summary>
        public static string StartAndRoute()
        {
            string other = Environment.GetEnvironmentVariable(EnvironmentVariable);
            string baseUrl = string.IsNullOrWhiteSpace(other) ? Start() : other.Trim();
            Route(baseUrl);
            return baseUrl;
        }

        /// <summary>
        /// Answers one request given its path and raw query, without HTTP.
        /// </summary>
        public static Reply Answer(string path, string rawQuery)
        {
            Query query = new Query(rawQuery);
            switch (path)
            {
                case "/data/2.5/forecast/daily":
                    return WeatherService.Daily(query, UtcNow());
                case "/data/2.5/forecast":
                    return WeatherService.Hourly(query, UtcNow());
                case "/maps/api/geocode/xml":
                    return GeocodeService.Geocode(query);
                case "/maps/api/elevation/xml":
                    return ElevationService.Elevations(query);
                case "/geomag-web/calculators/calculateDeclination":
                    return DeclinationService.Declination(query, UtcNow());
                default:
                    return new Reply(404, new XElement("error", "No replacement service at " + path));
            }
        }

        static async Task Listen(HttpListener server)
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await server.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        static void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                // RawUrl is the path and query as sent, still percent-encoded.
                string raw = context.Request.RawUrl ?? "/";
                int mark = raw.IndexOf('?');
                reply = mark < 0 ? Answer(raw, "") : Answer(raw.Substring(0, mark), raw.Substring(mark + 1));
            }
            catch (Exception e)
            {
                reply = new Reply(500, new XElement("error", e.Message));
            }
            try
            {
                byte[] body = new UTF8Encoding(false).GetBytes(reply.Xml);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = "application/xml; charset=UTF-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        internal static string Number(double value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>Makes the WebRequest for a routed URL.</summary>
        sealed class RouteCreator : IWebRequestCreate
        {
            public volatile string Target;

            public WebRequest Create(Uri uri)
            {
                // PathAndQuery keeps the percent-encoding, so the query reaches the replacement
                // as the real service would see it.
                Uri target = new Uri(Target + uri.PathAndQuery);
                WebRequest request = WebRequest.CreateDefault(target);
                if (target.IsLoopback)
                    request.Proxy = null;
                return request;
            }
        }
    }

    /// <summary>One answer: the HTTP status and the XML document.</summary>
    public sealed class Reply
    {
        public Reply(int status, XElement root)
        {
            Status = status;
            Xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + root.ToString();
        }

        public int Status { get; }
        public string Xml { get; }
    }

    /// <summary>
    /// The query parameters of a request, decoded as a form ('+' is a space). The first value of
    /// a repeated name wins.
    /// </summary>
    public sealed class Query
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.Ordinal);

        public Query(string rawQuery)
        {
            foreach (string part in (rawQuery ?? "").TrimStart('?').Split('&'))
            {
                if (part.Length == 0)
                    continue;
                int equals = part.IndexOf('=');
                string name = Decode(equals < 0 ? part : part.Substring(0, equals));
                string value = equals < 0 ? "" : Decode(part.Substring(equals + 1));
                values.TryAdd(name, value);
            }
        }

        /// <summary>The value of a parameter, or null when it is absent.</summary>
        public string this[string name] => values.TryGetValue(name, out string value) ? value : null;

        /// <summary>Reads a parameter as a number with '.' decimals.</summary>
        public bool TryNumber(string name, out double number)
        {
            return ParseNumber(this[name], out number);
        }

        /// <summary>Reads a text as a number with '.' decimals.</summary>
        public static bool ParseNumber(string text, out double number)
        {
            return double.TryParse(text?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                && !double.IsNaN(number) && !double.IsInfinity(number);
        }

        static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
