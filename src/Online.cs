/*
 * Reports app usage events to a web server as GET requests and passes the server's reply to
 * listeners on the UI thread. Each Insert overload and RouteRequest builds a relative query
 * string, including the time-slot key from GetKey, and hands it to Send. When a network is
 * available, Send appends a random suffix, optionally wraps the query in Base64 for do2.php, and
 * starts an asynchronous download on the one shared WebClient. The completion handler, attached in
 * Defaults, unwraps the reply when SendEncrypted is set and raises ResultEvent through the
 * dispatcher. Every failure along this path is swallowed, so a failed request gives the caller
 * neither an exception nor a result.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MyTrax
{
    /// <summary>
    /// Carries the text reply of one request, already unwrapped when SendEncrypted was on.
    /// </summary>
    public class OnlineStateResultEventArgs : EventArgs
    {
        public OnlineStateResultEventArgs(string result)
        {
            Result = result;
        }

        public string Result { get; set; }
    }

    public class OnlineState
    {
        public string MainURL { get; set; }
        /// <summary>
        /// One client serves every request of this instance, and its completion handler is attached
        /// once in Defaults.
        /// </summary>
        protected WebClient mWebClient = new WebClient();
        /// <summary>
        /// Raised on the UI dispatcher with the reply text; it is never raised when the download or
        /// the unwrapping fails.
        /// </summary>
        public event EventHandler<OnlineStateResultEventArgs> ResultEvent;
        public bool SendEncrypted { get; set; }
        /// <summary>
        /// The event that Ping sends; Ping does nothing while this is null or empty.
        /// </summary>
        public string EventName { get; set; }
        public string EventValue { get; set; }

        // Key table shared with the server (one entry per day and 2.4 hour slot); values to be supplied.
        private long[] keys = new long[311];

        public OnlineState()
        {
            Defaults("http://www.trackstats.example");
        }

        public OnlineState(string url)
        {
            Defaults(url);
        }

        public OnlineState(string event_name, string event_value)
        {
            Defaults("http://www.trackstats.example");
            EventName = event_name;
            EventValue = event_value;
        }

        ~OnlineState()
        {
            mWebClient.DownloadStringCompleted -= mWebClient_DownloadStringCompleted;
        }

        protected void Defaults(string main_url)
        {
            MainURL = main_url;
            // Every instance starts in the wrapped do2.php form; set SendEncrypted to false
            // afterwards to request the PHP page directly.
            SendEncrypted = true;
            mWebClient.DownloadStringCompleted += mWebClient_DownloadStringCompleted;
        }

        public void Ping()
        {
            if (!string.IsNullOrEmpty(EventName))
            {
                Insert(EventName, EventValue);
            }
        }

        /// <summary>
        /// Calls ins_db.php with the given event
        /// </summary>
        public void Insert(string app, string version, string event_name, string event_value, string device, string appkey = "YOUR_APP_KEY")
        {
            try
            {
                // Values go into the query as given, apart from spaces, which Send later turns
                // into %20; key is the current time-slot value from GetKey.
                string part_url = string.Format("ins_db.php?app={0}&ver={1}&evt={2}&val={3}&dev={4}&appkey={5}&key={6}", 
                    app, version, event_name, event_value, device, appkey, GetKey());
                Send(part_url);
            }
            catch (Exception)
            {
            }
        }
        public void Insert(string app, string event_name, string event_value, string appkey = "YOUR_APP_KEY")
        {
            try
            {
                // The version comes from the executing assembly, which is the one containing this
                // class, and the device id comes from GetDeviceId.
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                Version ver = asm.GetName().Version;
                string part_url = string.Format("ins_db.php?app={0}&ver={1}&evt={2}&val={3}&dev={4}&appkey={5}&key={6}",
                        app, ver.ToString(), event_name, event_value, GetDeviceId(), appkey, GetKey());
                Send(part_url);
            }
            catch (Exception)
            {
            }
        }

        public void Insert(string event_name, string event_value, string appkey = "YOUR_APP_KEY")
        {
            try
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                System.Reflection.AssemblyName asm_name = asm.GetName();
                Version ver = asm_name.Version;
                // The app code stays MGEO unless the assembly title contains OUTDOOR in any letter
                // case, which makes it MOUT; a missing title attribute keeps MGEO.
                string app = "MGEO";
                System.Reflection.AssemblyTitleAttribute asm_title = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Reflection.AssemblyTitleAttribute>(asm);
                if (asm_title != null)
                {
                    string title = asm_title.Title;
                    if (title.ToUpper().Contains("OUTDOOR"))
                    {
                        app = "MOUT";
                    }
                }
                string part_url = string.Format("ins_db.php?app={0}&ver={1}&evt={2}&val={3}&dev={4}&appkey={5}&key={6}",
                        app, ver.ToString(), event_name, event_value, GetDeviceId(), appkey, GetKey());
                Send(part_url);
            }
            catch (Exception)
            {
            }
        }

        public void RouteRequest(string route_service, bool with_insert, string appkey = "YOUR_APP_KEY")
        {
            try
            {
                // ins is 1 when with_insert is true and 0 otherwise.
                string part_url = string.Format("route_usage.php?rs={0}&dev={1}&ins={2}&appkey={3}&key={4}", 
                    route_service, GetDeviceId(), with_insert ? "1" : "0", appkey, GetKey());
                Send(part_url);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends get request to server
        /// </summary>
        protected virtual void Send(string part_url)
        {
            try
            {
                // Without a network nothing is sent, and no ResultEvent follows.
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    string url = string.Empty;
                    part_url = part_url.Replace(" ", "%20");
                    // The local time as an OLE automation date gives each request a different URL,
                    // so a cached reply is not reused.
                    part_url = string.Format("{0}&random={1}", part_url, DateTime.Now.ToOADate());
                    if (SendEncrypted)
                    {
                        byte[] part_url_b = System.Text.Encoding.UTF8.GetBytes(part_url);
                        string base64 = System.Convert.ToBase64String(part_url_b);
                        // An F is inserted after the first 10 Base64 characters; a query that
                        // encodes to fewer than 10 characters makes Substring throw, and the catch
                        // swallows it.
                        base64 = base64.Substring(0, 10) + "F" + base64.Substring(10);
                        url = string.Format("{0}/do2.php?wf={1}", MainURL, base64);
                    }
                    else
                    {
                        // The plain form requests the page directly, as
                        // MainURL/ins_db.php?...&random=...
                        url = string.Format("{0}/{1}", MainURL, part_url);
                    }

                    // The call returns at once; the reply arrives in
                    // mWebClient_DownloadStringCompleted.
                    mWebClient.DownloadStringAsync(new Uri(url));
                }
            }
            catch (Exception)
            {
            }
        }

        public static string GetDeviceId()
        {
            try
            {
                // Reads the platform device id bytes and renders them as uppercase hex without
                // dashes, so bytes 0A and 1B give 0A1B.
                byte[] id = (byte[])Microsoft.Phone.Info.DeviceExtendedProperties.GetValue("DeviceUniqueId");
                return BitConverter.ToString(id).Replace("-", string.Empty);
            }
            catch
            {
                // Any failure, such as the property being unavailable, yields this fixed
                // 40-character id instead.
                return "1234567890123456789012345678901234567890";
            }
        }

        void mWebClient_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            //return string in event    
            try
            {
                // Reading Result throws when the download failed or was cancelled, so such a
                // request ends here without an event.
                string txt = e.Result;
                if (SendEncrypted)
                {
                    // Reverses the wrapping on the reply: the character at index 6 is dropped,
                    // then the rest is Base64-decoded as UTF-8.
                    txt = txt.Substring(0, 6) + txt.Substring(7);
                    byte[] b64 = System.Convert.FromBase64String(txt);
                    txt = System.Text.Encoding.UTF8.GetString(b64, 0, b64.Length);
                }
                SendResultEvent(txt);
            }
            catch (Exception)
            {
            }
        }

        public void SendResultEvent(string result)
        {
            // Marshals the raise onto the UI thread; ResultEvent is checked there, so a handler
            // attached before the dispatched call runs still receives the reply.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (ResultEvent != null)
                {
                    ResultEvent(this, new OnlineStateResultEventArgs(result));
                }
            });
        }

        public long GetKey()
        {
            DateTime dt = DateTime.UtcNow;
            // At 14:00 UTC on the 5th of a month: day is 4, and 14 / 2.4 = 5.83 rounds to 6,
            // giving index 46 and the result keys[46] + 5000. The largest index, on the 31st at
            // 23:00, is 30 * 10 + 10 = 310, which lies within the 311 entries.
            int day = dt.Day - 1; //0 ... 30
            int hour = dt.Hour; // 0 ... 23
            int hord = (int)Math.Round(hour / 2.4); // 0 ... 10
            return keys[day * 10 + hord] + 5000;
        }
    }
}
