// Stands in for the web services the app calls: one HTTP server on 127.0.0.1 that takes proxy-form requests and answers by host and path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MyTrax.Services
{
    /// <summary>
    /// Runs one Kestrel server on the loopback address. Run fills the host table with handlers and
    /// builds host patterns from the map URL templates in online_settings.xml before it starts, so
    /// ProxyUri is set, and UseAsDefaultProxy can be called, only after Start returns. Serve turns
    /// each proxy-form request into a Request and parses its raw query into Query. It then picks a
    /// handler by exact host, or else by tile pattern, and writes the Reply back. An exception in a
    /// handler becomes a 500 reply carrying its message, and an unknown host gets 502.
    /// </summary>
    public class Request
    {
        public string Host, Path, Method, SoapAction;
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public string RawQuery;
        public byte[] Body;

        public string Get(string name, string fallback = null)
        {
            string value;
            return Query.TryGetValue(name, out value) ? value : fallback;
        }

        public double Number(string name, double fallback = 0)
        {
            double value;
            return double.TryParse(Get(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
        }
    }

    public class Reply
    {
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public byte[] Body;

        public static Reply Text(string text, string type = "text/plain; charset=utf-8", int status = 200)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(text), ContentType = type, Status = status };
        }
        public static Reply Xml(XElement root) { return Text(root.ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8"); }
        public static Reply Bytes(byte[] body, string type) { return new Reply { Body = body, ContentType = type }; }
        public static Reply NotFound() { return Text("not found", status: 404); }
    }

    public class ServicesHost
    {
        WebApplication app;
        readonly Dictionary<string, Func<Request, Reply>> hosts = new Dictionary<string, Func<Request, Reply>>(StringComparer.OrdinalIgnoreCase);
        readonly List<Regex> tileHosts = new List<Regex>();

        public static string DataFolder { get; } = Path.Combine(Path.GetDirectoryName(typeof(ServicesHost).Assembly.Location), "data");
        public Uri ProxyUri { get; private set; }
        public Web Web { get; } = new Web();
        public Live Live { get; } = new Live();

        public static ServicesHost Start(int port = 0)
        {
            ServicesHost host = new ServicesHost();
            host.Run(port);
            return host;
        }

        /// <summary>Points WebClient (WebRequest.DefaultWebProxy) and WCF (HttpClient.DefaultProxy) at this server.</summary>
        public void UseAsDefaultProxy()
        {
#pragma warning disable SYSLIB0014
            WebRequest.DefaultWebProxy = new WebProxy(ProxyUri);
#pragma warning restore SYSLIB0014
            HttpClient.DefaultProxy = new WebProxy(ProxyUri);
        }

        public void Stop()
        {
            app.StopAsync().Wait();
            app.DisposeAsync().AsTask().Wait();
        }

        public static void Main(string[] args)
        {
            ServicesHost host = Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Console.WriteLine("Services: proxy " + host.ProxyUri + " (Ctrl+C stops)");
            host.app.WaitForShutdown();
        }

        void Run(int port)
        {
            hosts["api.groundspeak.com"] = Live.Handle;
            hosts["belteto.example"] = Live.SignIn;
            hosts["www.settings-host.example"] = r => r.Path == "/online_settings_outdoor_1509.xml" ? Web.File("online_settings.xml") : Reply.NotFound();
            hosts["www.trackstats.example"] = Web.Trackstats;
            hosts["belteto.net"] = hosts["www.belteto.net"] = Web.Belteto;
            hosts["trailapp.example"] = r => r.Path == "/voucher2.php" ? Reply.Text("EXPIRED") : Reply.NotFound();
            hosts["www.gpsies.com"] = Web.Gpsies;
            hosts["www.panoramio.com"] = hosts["static.panoramio.com"] = Web.Panoramio;
            hosts["open.mapquestapi.com"] = Web.MapQuest;
            hosts["www.yournavigation.org"] = Web.Yours;
            hosts["img.geocaching.com"] = Live.Image;
            hosts["www.dropbox.com"] = r => r.Path == "/1/oauth/authorize"
                ? Reply.Text("<html><body><p>Allow the app to reach the files of this account?</p></body></html>", "text/html; charset=utf-8") : Reply.NotFound();
            // Tile hosts are the hosts of the map sources' URL templates ({0}, {s}, ... stand for the server part).
            foreach (XElement map in XDocument.Load(Path.Combine(DataFolder, "online_settings.xml")).Root.Element("maps").Elements("map"))
            {
                string pattern = Regex.Escape(Regex.Match(map.Attribute("url").Value, @"//([^/]*)").Groups[1].Value);
                tileHosts.Add(new Regex("^" + Regex.Replace(pattern, @"\\\{[^}]*}", "[^.]*") + "$", RegexOptions.IgnoreCase));
            }

            WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            app = builder.Build();
            app.Run(Serve);
            app.StartAsync().Wait();
            ProxyUri = new Uri(app.Urls.First() + "/");
        }

        async Task Serve(HttpContext context)
        {
            Request request = new Request
            {
                Host = context.Request.Host.Host,
                Path = context.Request.Path.Value,
                Method = context.Request.Method,
                SoapAction = ((string)context.Request.Headers["SOAPAction"] ?? "").Trim('"'),
            };
            // The raw query: '+' stays '+', and a second '?' (FileLoader's "?random=") ends it.
            request.RawQuery = (context.Request.QueryString.Value ?? "").TrimStart('?').Split('?')[0];
            foreach (string pair in request.RawQuery.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                request.Query[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            MemoryStream body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            request.Body = body.ToArray();

            Reply reply;
            try
            {
                Func<Request, Reply> handler;
                if (hosts.TryGetValue(request.Host, out handler))
                    reply = handler(request);
                else if (tileHosts.Any(t => t.IsMatch(request.Host)))
                    reply = Reply.Bytes(Web.Placeholder, "image/png");
                else
                    reply = Reply.Text("no such host here: " + request.Host, status: 502);
            }
            catch (Exception ex)
            {
                reply = Reply.Text(ex.Message, status: 500);
            }
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            await context.Response.Body.WriteAsync(reply.Body);
        }
    }
}
