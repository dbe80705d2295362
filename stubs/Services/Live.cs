// Stands in for the geocaching Live API (text SOAP 1.1, the client's own data contracts), its sign-in page and its image host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json;
using System.Xml;
using System.Xml.Linq;
using MyTrax.GCLiveV6;

namespace MyTrax.Services
{
    public class GcUser
    {
        public string Token { get; set; }
        public string Password { get; set; }
        public int PointsAvailable { get; set; }
        public Member Member { get; set; }
        public List<string> Trackables { get; set; } = new List<string>();
        public Dictionary<string, string> Notes { get; set; } = new Dictionary<string, string>();
        public List<GeocacheLog> FieldNotes { get; set; } = new List<GeocacheLog>();
        public List<PocketQuery> PocketQueries { get; set; } = new List<PocketQuery>();
    }

    public class PocketQuery
    {
        public Guid GUID { get; set; }
        public string Name { get; set; }
        public DateTime DateLastGenerated { get; set; }
        public SearchForGeocachesRequest Search { get; set; }
    }

    public class GcData
    {
        public List<GcUser> Users { get; set; }
        public List<Geocache> Caches { get; set; }
        public List<GeocacheLog> Logs { get; set; }
        public List<Trackable> Trackables { get; set; }
        public Dictionary<long, string> LogTypes { get; set; }
    }

    public class Live
    {
        const string Tempuri = "http://tempuri.org/", Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        public const string Endpoint = "http://api.groundspeak.com/LiveV6/Geocaching.svc/Silverlightsoap";
        public const int NotAuthorized = 2, NotFound = 3;
        /// <summary>
        /// The data is read once from live.json and changed only in memory, so logs, notes,
        /// favorites and uploads made here are gone when the process ends, whereas the real service
        /// keeps them.
        /// </summary>
        readonly GcData data = JsonSerializer.Deserialize<GcData>(File.ReadAllText(Path.Combine(ServicesHost.DataFolder, "live.json")));
        readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();

        /// <summary>The data's logs keep their spacing, moved to end a month ago: recent logs stay recent whenever this runs.</summary>
        public Live()
        {
            TimeSpan shift = DateTime.UtcNow.AddDays(-30) - data.Logs.Max(l => l.VisitDate);
            data.Logs.ForEach(l => l.VisitDate += shift);
        }

        public Reply Handle(Request r)
        {
            const string prefix = "http://tempuri.org/ILive/";
            if (r.Method != "POST" || !r.SoapAction.StartsWith(prefix))
                return Fault("Only SOAP calls of ILive are served here.");
            string op = r.SoapAction.Substring(prefix.Length);
            XElement call = XDocument.Parse(Encoding.UTF8.GetString(r.Body)).Root.Element(XName.Get("Body", Soap)).Elements().First();
            XElement request = call.Element(XName.Get("request", Tempuri));
            string token = (string)call.Element(XName.Get("accessToken", Tempuri)) ?? (string)request?.Elements().FirstOrDefault(e => e.Name.LocalName == "AccessToken");
            object result;
            lock (data)
            {
                GcUser user = data.Users.FirstOrDefault(u => u.Token == token);
                if (user == null && typeof(ILive).GetMethod("End" + op) != null)
                    result = Status(op, NotAuthorized, "Not Authorized: the access token is not valid.");
                else
                    switch (op)
                    {
                        case "SearchForGeocaches": result = Search(Read<SearchForGeocachesRequest>(request), user); break;
                        case "GetYourUserProfile": result = new GetUserProfileResponse { Status = Ok(), Profile = new UserProfile { User = Who(user.Member.UserName), FavoritePoints = new FavoritePointsData { PointsAvailable = user.PointsAvailable } } }; break;
                        case "GetTrackablesInCache": result = Trackables(data.Trackables.Where(t => t.CurrentGeocacheCode == Param(call, "cacheCode")), int.Parse(Param(call, "startIndex")), int.Parse(Param(call, "maxPerPage"))); break;
                        case "GetUsersTrackables": var tq = Read<GetTrackablesByUserRequest>(request); result = Trackables(data.Trackables.Where(t => user.Trackables.Contains(t.Code)), tq.StartIndex, tq.MaxPerPage); break;
                        case "GetImagesForGeocache": result = Images(Param(call, "cacheCode")); break;
                        case "GetUsersGeocacheLogs": result = UserLogs(Read<GetUsersGeocacheLogsRequest>(request)); break;
                        case "CreateFieldNoteAndPublish": result = CreateLog(Read<CreateFieldNoteAndPublishRequest>(request), user); break;
                        case "UploadImageToGeocacheLog": result = Upload(Read<UploadImageToGeocacheLogRequest>(request), user); break;
                        case "CreateTrackableLog": result = TrackableLog(Read<CreateTrackableLogRequest>(request), user); break;
                        case "UpdateCacheNote": result = Note(Read<UpdateCacheNoteRequest>(request), user); break;
                        case "GetPocketQueryList": result = new GetPocketQueryListResponse { Status = Ok(), PocketQueryList = new ObservableCollection<PQData>(user.PocketQueries.Select(pq =>
                            new PQData { GUID = pq.GUID, Name = pq.Name, DateLastGenerated = pq.DateLastGenerated, PQCount = Search(pq.Search, user).Geocaches.Count })) }; break;
                        case "GetPocketQueryData": result = PocketQueryData(user, Guid.Parse(Param(call, "pocketQueryGuid")), int.Parse(Param(call, "startItem")), int.Parse(Param(call, "maxItems")), Param(call, "gcListOnly") == "true"); break;
                        default: return Fault("The operation " + op + " is not served here.");
                    }
            }
            StringBuilder xml = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("s", "Envelope", Soap);
                w.WriteStartElement("Body", Soap);
                w.WriteStartElement(op + "Response", Tempuri);
                new DataContractSerializer(result.GetType(), op + "Result", Tempuri).WriteObject(w, result);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return Reply.Text(xml.ToString(), "text/xml; charset=utf-8");
        }

        static T Read<T>(XElement request) { return (T)new DataContractSerializer(typeof(T), "request", Tempuri).ReadObject(request.CreateReader()); }
        static string Param(XElement call, string name) { return (string)call.Element(XName.Get(name, Tempuri)); }
        static StatusResponse Ok() { return new StatusResponse { StatusCode = 0, StatusMessage = "OK" }; }
        static T Copy<T>(T item) { return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(item)); }

        static Reply Fault(string message)
        {
            return Reply.Text(new XElement(XName.Get("Envelope", Soap), new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(XName.Get("Body", Soap), new XElement(XName.Get("Fault", Soap),
                new XElement("faultcode", "s:Client"), new XElement("faultstring", message)))).ToString(SaveOptions.DisableFormatting), "text/xml; charset=utf-8", 500);
        }

        /// <summary>The operation's response type carrying only a status (UpdateCacheNote answers the status itself).</summary>
        static object Status(string op, int code, string message)
        {
            StatusResponse status = new StatusResponse { StatusCode = code, StatusMessage = message };
            Type type = typeof(ILive).GetMethod("End" + op).ReturnType;
            if (type == typeof(StatusResponse))
                return status;
            object result = Activator.CreateInstance(type);
            type.GetProperty("Status")?.SetValue(result, status);
            return result;
        }

        bool Found(string cacheCode, string userName)
        {
            return data.Logs.Any(l => l.CacheCode == cacheCode && l.LogType.WptLogTypeId == 2 && string.Equals(l.Finder.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A member as the service shows it, its find and hide counts counted from the logs and caches.</summary>
        Member Who(string userName)
        {
            GcUser user = data.Users.FirstOrDefault(u => string.Equals(u.Member.UserName, userName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
                return new Member { UserName = userName, Id = 0, FindCount = 0, HideCount = 0, MemberType = new MemberType { MemberTypeName = "Basic" } };
            Member m = Copy(user.Member);
            m.FindCount = data.Caches.Count(c => Found(c.Code, userName));
            m.HideCount = data.Caches.Count(c => string.Equals(c.Owner.UserName, userName, StringComparison.OrdinalIgnoreCase));
            return m;
        }

        GeocacheLog Shown(GeocacheLog log)
        {
            GeocacheLog l = Copy(log);
            l.Finder = Who(log.Finder.UserName);
            return l;
        }

        GetGeocacheDataResponse Search(SearchForGeocachesRequest q, GcUser user)
        {
            IEnumerable<Geocache> found = data.Caches;
            Func<Geocache, double> distance = c => 0;
            if (q.PointRadius?.Point != null)
            {
                distance = c => Web.Meters(q.PointRadius.Point.Latitude, q.PointRadius.Point.Longitude, c.Latitude.Value, c.Longitude.Value);
                found = found.Where(c => distance(c) <= q.PointRadius.DistanceInMeters);
            }
            Func<IEnumerable<string>, string, bool> among = (names, name) => names.Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (q.CacheCode?.CacheCodes != null) found = found.Where(c => among(q.CacheCode.CacheCodes, c.Code));
            if (q.GeocacheType?.GeocacheTypeIds != null) found = found.Where(c => q.GeocacheType.GeocacheTypeIds.Contains(c.CacheType.GeocacheTypeId));
            if (q.GeocacheContainerSize?.GeocacheContainerSizeIds != null) found = found.Where(c => q.GeocacheContainerSize.GeocacheContainerSizeIds.Contains(c.ContainerType.ContainerTypeId));
            if (q.Difficulty != null) found = found.Where(c => c.Difficulty >= (q.Difficulty.MinDifficulty ?? 1) && c.Difficulty <= (q.Difficulty.MaxDifficulty ?? 5));
            if (q.Terrain != null) found = found.Where(c => c.Terrain >= (q.Terrain.MinTerrain ?? 1) && c.Terrain <= (q.Terrain.MaxTerrain ?? 5));
            if (q.GeocacheName?.GeocacheName != null) found = found.Where(c => c.Name.IndexOf(q.GeocacheName.GeocacheName, StringComparison.OrdinalIgnoreCase) >= 0);
            if (q.HiddenByUsers?.UserNames != null) found = found.Where(c => among(q.HiddenByUsers.UserNames, c.Owner.UserName));
            if (q.NotHiddenByUsers?.UserNames != null) found = found.Where(c => !among(q.NotHiddenByUsers.UserNames, c.Owner.UserName));
            if (q.NotFoundByUsers?.UserNames != null) found = found.Where(c => !q.NotFoundByUsers.UserNames.Any(n => Found(c.Code, n)));
            if (q.FavoritePoints != null) found = found.Where(c => c.FavoritePoints >= (q.FavoritePoints.MinFavoritePoints ?? 0) && c.FavoritePoints <= (q.FavoritePoints.MaxFavoritePoints ?? int.MaxValue));
            if (q.Viewport?.TopLeft != null) found = found.Where(c => c.Latitude <= q.Viewport.TopLeft.Latitude && c.Latitude >= q.Viewport.BottomRight.Latitude && c.Longitude >= q.Viewport.TopLeft.Longitude && c.Longitude <= q.Viewport.BottomRight.Longitude);
            ObservableCollection<Geocache> result = new ObservableCollection<Geocache>();
            foreach (Geocache cache in found.OrderBy(distance).Take(q.MaxPerPage))
            {
                Geocache c = Copy(cache);
                c.Owner = Who(cache.Owner.UserName);
                c.HasbeenFoundbyUser = Found(c.Code, user.Member.UserName);
                c.GeocacheNote = user.Notes.GetValueOrDefault(c.Code);
                c.ImageCount = c.Images.Count;
                c.GeocacheLogs = new ObservableCollection<GeocacheLog>(data.Logs.Where(l => l.CacheCode == c.Code).OrderByDescending(l => l.VisitDate).Take(q.IsLite ? 0 : q.GeocacheLogCount ?? 0).Select(Shown));
                if (q.IsLite)
                {
                    c.ShortDescription = c.LongDescription = c.EncodedHints = null;
                    c.Images.Clear();
                    c.Attributes.Clear();
                    c.AdditionalWaypoints.Clear();
                    c.UserWaypoints.Clear();
                }
                result.Add(c);
            }
            return new GetGeocacheDataResponse { Status = Ok(), Geocaches = result };
        }

        /// <summary>A pocket query is a saved search of the user's; gcListOnly answers lite caches.</summary>
        GetGeocacheDataResponse PocketQueryData(GcUser user, Guid guid, int start, int count, bool listOnly)
        {
            PocketQuery pq = user.PocketQueries.FirstOrDefault(q => q.GUID == guid);
            if (pq == null)
                return (GetGeocacheDataResponse)Status("GetPocketQueryData", NotFound, "No pocket query " + guid);
            pq.Search.IsLite = listOnly;
            // The saved search is run anew at every call, so the caches returned follow the data
            // as it is now, whereas the real service serves the results of the query's last
            // generation.
            GetGeocacheDataResponse all = Search(pq.Search, user);
            all.Geocaches = new ObservableCollection<Geocache>(all.Geocaches.Skip(start).Take(count));
            return all;
        }

        GetTrackableResponse Trackables(IEnumerable<Trackable> trackables, int start, int count)
        {
            return new GetTrackableResponse { Status = Ok(), Trackables = new ObservableCollection<Trackable>(trackables.Skip(start).Take(count).Select(Copy)) };
        }

        GetImagesForGeocacheResponse Images(string code)
        {
            Geocache cache = data.Caches.FirstOrDefault(c => c.Code == code);
            if (cache == null)
                return (GetImagesForGeocacheResponse)Status("GetImagesForGeocache", NotFound, "No geocache " + code);
            return new GetImagesForGeocacheResponse { Status = Ok(), Images = new ObservableCollection<ImageData>(cache.Images.Select(Copy)) };
        }

        GetGeocacheLogResponse UserLogs(GetUsersGeocacheLogsRequest q)
        {
            IEnumerable<GeocacheLog> logs = data.Logs.Where(l => string.Equals(l.Finder.UserName, q.Username, StringComparison.OrdinalIgnoreCase)
                && (q.Range == null || (l.VisitDate >= (q.Range.StartDate ?? DateTime.MinValue) && l.VisitDate <= (q.Range.EndDate ?? DateTime.MaxValue)))
                && (q.LogTypes == null || q.LogTypes.Count == 0 || q.LogTypes.Contains(l.LogType.WptLogTypeId))
                && (!q.ExcludeArchived || data.Caches.Any(c => c.Code == l.CacheCode && c.Available != false)));
            return new GetGeocacheLogResponse { Status = Ok(), Logs = new ObservableCollection<GeocacheLog>(logs.OrderByDescending(l => l.VisitDate).Skip(q.StartIndex).Take(q.MaxPerPage).Select(Shown)) };
        }

        /// <summary>A log (PromoteToLog) goes to the cache's logs, a field note to the user's field notes; both can get an image.</summary>
        CreateFieldNoteAndPublishResponse CreateLog(CreateFieldNoteAndPublishRequest q, GcUser user)
        {
            Geocache cache = data.Caches.FirstOrDefault(c => c.Code == q.CacheCode);
            if (cache == null || !data.LogTypes.ContainsKey(q.WptLogTypeId))
                return (CreateFieldNoteAndPublishResponse)Status("CreateFieldNoteAndPublish", NotFound, cache == null ? "No geocache " + q.CacheCode : "No log type " + q.WptLogTypeId);
            GeocacheLog log = new GeocacheLog { Guid = Guid.NewGuid(), CacheCode = q.CacheCode, VisitDate = q.UTCDateLogged, LogText = q.Note,
                Finder = new Member { UserName = user.Member.UserName }, LogType = new WptLogType { WptLogTypeId = q.WptLogTypeId, WptLogTypeName = data.LogTypes[q.WptLogTypeId] } };
            (q.PromoteToLog ? data.Logs : user.FieldNotes).Add(log);
            if (q.FavoriteThisCache && user.PointsAvailable > 0)
            {
                user.PointsAvailable--;
                cache.FavoritePoints++;
            }
            if (q.ImageData != null)
                Attach(log, q.ImageData);
            return new CreateFieldNoteAndPublishResponse { Status = Ok(), Log = Shown(log) };
        }

        void Attach(GeocacheLog log, UploadImageData image)
        {
            string url = "http://img.geocaching.com/cache/log/" + Guid.NewGuid().ToString("N") + ".jpg";
            uploads[url] = Convert.FromBase64String(image.base64ImageData);
            data.Caches.First(c => c.Code == log.CacheCode).Images.Add(new ImageData { Name = image.FileCaption ?? "Log image", Description = image.FileDescription, Url = url, MobileUrl = url, ThumbUrl = url });
        }

        UploadImageResponse Upload(UploadImageToGeocacheLogRequest q, GcUser user)
        {
            GeocacheLog log = data.Logs.Concat(user.FieldNotes).FirstOrDefault(l => l.Guid == q.LogGuid && string.Equals(l.Finder.UserName, user.Member.UserName, StringComparison.OrdinalIgnoreCase));
            if (log == null || q.ImageData?.base64ImageData == null)
                return (UploadImageResponse)Status("UploadImageToGeocacheLog", NotFound, "No log of yours " + q.LogGuid + " or no image");
            Attach(log, q.ImageData);
            return new UploadImageResponse { Status = Ok() };
        }

        /// <summary>Retrieving (13) takes the trackable into the user's inventory, dropping (14) puts it into the cache; other logs move nothing.</summary>
        CreateTrackableLogResponse TrackableLog(CreateTrackableLogRequest q, GcUser user)
        {
            Trackable t = data.Trackables.FirstOrDefault(x => string.Equals(x.TrackingCode, q.TrackingNumber, StringComparison.OrdinalIgnoreCase));
            if (t == null || (q.LogType == 14 && !data.Caches.Any(c => c.Code == q.CacheCode)))
                return (CreateTrackableLogResponse)Status("CreateTrackableLog", NotFound, "No trackable " + q.TrackingNumber + " or no geocache " + q.CacheCode);
            if (q.LogType == 13)
            {
                t.CurrentGeocacheCode = null;
                data.Users.ForEach(u => u.Trackables.Remove(t.Code));
                user.Trackables.Add(t.Code);
            }
            else if (q.LogType == 14)
            {
                t.CurrentGeocacheCode = q.CacheCode;
                user.Trackables.Remove(t.Code);
            }
            return new CreateTrackableLogResponse { Status = Ok() };
        }

        StatusResponse Note(UpdateCacheNoteRequest q, GcUser user)
        {
            if (!data.Caches.Any(c => c.Code == q.CacheCode))
                return (StatusResponse)Status("UpdateCacheNote", NotFound, "No geocache " + q.CacheCode);
            user.Notes[q.CacheCode] = q.Note;
            return Ok();
        }

        /// <summary>The image host: the images the data names (a placeholder) and the uploaded ones.</summary>
        public Reply Image(Request r)
        {
            string url = "http://img.geocaching.com" + r.Path;
            lock (data)
            {
                if (uploads.ContainsKey(url))
                    return Reply.Bytes(uploads[url], "image/jpeg");
                bool named = data.Caches.Any(c => c.Images.Any(i => i.Url == url || i.ThumbUrl == url || i.MobileUrl == url))
                    || data.Trackables.Any(t => t.Images.Any(i => i.Url == url || i.MobileUrl == url)) || data.Users.Any(u => u.Member.AvatarUrl == url);
                // Every image the data names gets the same placeholder PNG, whatever its name,
                // while the real image host serves each image's own picture.
                return named ? Reply.Bytes(Web.Placeholder, "image/png") : Reply.NotFound();
            }
        }

        /// <summary>belteto.example: the login document and the sign-in page, which hands the token over by window.external.notify (the app takes what follows 'access token: ' after a first part).</summary>
        public Reply SignIn(Request r)
        {
            if (r.Path == "/gc_live1_6.xml")
                return Reply.Xml(new XElement("gc_live", new XElement("gc_server", Endpoint), new XElement("oauth_link", "http://belteto.example/gc_oauth.php")));
            if (r.Path != "/gc_oauth.php")
                return Reply.NotFound();
            GcUser user;
            lock (data)
                user = data.Users.FirstOrDefault(u => string.Equals(u.Member.UserName, r.Get("user"), StringComparison.OrdinalIgnoreCase) && u.Password == r.Get("password"));
            if (user != null)
                return Reply.Text("<html><body onload=\"window.external.notify('" + user.Member.UserName + " signed in, access token: " + user.Token + "')\">Signed in as " + user.Member.UserName + ".</body></html>", "text/html; charset=utf-8");
            return Reply.Text("<html><body>" + (r.Get("user") == null ? "" : "<p>Wrong user name or password.</p>")
                + "<form action=\"gc_oauth.php\" method=\"get\"><input name=\"user\"/><input name=\"password\" type=\"password\"/><input type=\"submit\" value=\"Sign in\"/></form></body></html>", "text/html; charset=utf-8");
        }
    }
}
