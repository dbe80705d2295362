/*
 * Holds one map point: its text fields, position, height, time, link and marker kind, plus the
 * marker Image that the map page creates and moves. SetIcon builds the Image from WayPointType,
 * and the copy constructor and Clone make copies that do not share the position objects. Distance
 * measures from the point along the earth's surface, optionally adding the height difference.
 * ToString renders the point for messages, lists or a GPX wpt element; GpxStart opens the element
 * and Escape makes each text safe for XML. Only DistanceToCenterText raises PropertyChanged;
 * changes to the other properties are not announced.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MyTrax.Model.Track;

namespace MyTrax.Model.WayPoint
{
    /// <summary>
    /// A point shown on the map: name, position, texts and marker kind. Image is the marker itself;
    /// it is not saved and SetIcon builds it again from WayPointType.IconFile.
    /// </summary>
    public class MapWaypoint : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for DistanceToCenterText; the copy constructor copies this field directly,
        /// so no change event is raised on the new object.
        /// </summary>
        protected string mDistanceToCenterText = string.Empty;

        public string Name { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public string Symbol { get; set; }
        public string Type { get; set; }
        public DateTime DateTime { get; set; }
        public double Height { get; set; }
        public PointD Position { get; set; }
        public Link Link { get; set; }
        public WayPointType WayPointType { get; set; }
        public Image Image { get; set; }
        public bool IsSelected { get; set; }
        public bool IsDrawn { get; set; }
        public PointD ClientPosition { get; set; }

        /// <summary>
        /// Reads and writes go through Position, so changing Latitude changes the PointD object
        /// that any other holder of the same Position also sees.
        /// </summary>
        public double Latitude { get { return Position.Latitude; } set { Position.Latitude = value; } }
        public double Longitude { get { return Position.Longitude; } set { Position.Longitude = value; } }

        /// <summary>
        /// Virtual so subclasses can show something other than Name; ToString with InformativeName
        /// compares Title against Name.
        /// </summary>
        public virtual string Title { get { return Name; } }
        public virtual string SubTitle { get { return Description; } }

        /// <summary>
        /// The only property that raises PropertyChanged, so bindings update when the map page sets
        /// a new distance text.
        /// </summary>
        public string DistanceToCenterText
        {
            get { return mDistanceToCenterText; }
            set { mDistanceToCenterText = value; NotifyPropertyChanged("DistanceToCenterText"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every string starts empty rather than null, so the Length checks in ToString work on a
        /// new point; DateTime is local time and becomes UTC only when GpxStart writes it.
        /// </summary>
        public MapWaypoint()
        {
            Name = Description = Comment = Symbol = Type = string.Empty;
            DateTime = DateTime.Now;
            Position = new PointD();
            ClientPosition = new PointD();
            Link = new Link();
            WayPointType = new WayPointType();
        }

        /// <summary>
        /// Runs the parameterless constructor first, then replaces its default WayPointType with
        /// the given one.
        /// </summary>
        public MapWaypoint(WayPointType type) : this()
        {
            WayPointType = type;
        }

        /// <summary>
        /// Copies the data; the marker kind and the Image are shared with the original.
        /// </summary>
        public MapWaypoint(MapWaypoint other)
        {
            // IsDrawn is not copied, so a copy starts as not drawn even when the original is
            // drawn.
            Name = other.Name;
            Description = other.Description;
            Comment = other.Comment;
            Symbol = other.Symbol;
            Type = other.Type;
            DateTime = other.DateTime;
            Height = other.Height;
            // Position, ClientPosition and Link get new objects, so moving the copy through
            // Latitude or Longitude leaves the original in place.
            Position = new PointD(other.Position);
            ClientPosition = new PointD(other.ClientPosition);
            Link = new Link(other.Link);
            WayPointType = other.WayPointType;
            Image = other.Image;
            IsSelected = other.IsSelected;
            mDistanceToCenterText = other.mDistanceToCenterText;
        }

        /// <summary>
        /// The copy constructor shares Image, so the clone drops it; AddWayPointToVisualTree then
        /// builds a separate marker for the clone through SetIcon when it finds Image null.
        /// </summary>
        public virtual MapWaypoint Clone()
        {
            MapWaypoint clone = new MapWaypoint(this);
            clone.Image = null;
            return clone;
        }

        /// <summary>
        /// Builds the 40x40 marker from the icon of WayPointType.
        /// </summary>
        public virtual void SetIcon()
        {
            // Replaces any earlier marker. The new marker is not added to any panel; the map page
            // does that.
            Image = new Image();
            // IconFile is read as a path relative to the application package.
            Image.Source = new BitmapImage(new Uri(WayPointType.IconFile, UriKind.Relative));
            Image.Width = 40;
            Image.Height = 40;
            Image.HorizontalAlignment = HorizontalAlignment.Left;
            Image.VerticalAlignment = VerticalAlignment.Top;
            // The map page moves markers through the TranslateX and TranslateY of this
            // CompositeTransform; with the origin at 0.5,0.5 any rotation or scale turns around
            // the marker's middle.
            Image.RenderTransform = new CompositeTransform();
            Image.RenderTransformOrigin = new Point(0.5, 0.5);
        }

        /// <summary>
        /// Metres to the point on the earth's surface.
        /// </summary>
        public double Distance(PointD from)
        {
            return Position.DistanceMeters(from);
        }

        /// <summary>
        /// Metres from a point at the given height; unless flat, the height difference counts too.
        /// </summary>
        public double Distance(PointD from, double height, bool flat)
        {
            // Pythagoras over ground distance and height difference: 30 m apart on the ground with
            // heights 140 and 100 gives the square root of 900 + 1600, which is 50 m.
            double d = Distance(from);
            return flat ? d : Math.Sqrt(d * d + (height - Height) * (height - Height));
        }

        public void NotifyPropertyChanged(string name)
        {
            // PropertyChanged is null while nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public virtual string ToString(WayPointToStringOption option)
        {
            switch (option)
            {
                case WayPointToStringOption.EmailDescription:
                case WayPointToStringOption.SmsDescription:
                    // Email and SMS share one format: Name "Hut" with Description "Open daily"
                    // gives "Hut: Open daily", and an empty Description gives just "Hut".
                    return Description.Length > 0 ? Name + ": " + Description : Name;
                case WayPointToStringOption.InformativeName:
                    // Here Title is always Name, so this gives Name; a subclass that overrides
                    // Title gets "Name - Title".
                    return Title.Equals(Name) ? Name : Name + " - " + Title;
                case WayPointToStringOption.GPXExport:
                    // Builds a complete wpt element: GpxStart writes the opening tag with
                    // position, elevation and time, and this format closes it. The link element
                    // appears only when Link.Href is not empty. The sym tag carries
                    // WayPointType.Key and the type tag carries Type.
                    return string.Format("{0}<name>{1}</name><cmt>{2}</cmt><desc>{3}</desc>{4}<sym>{5}</sym><type>{6}</type></wpt>",
                        GpxStart(), Escape(Name), Escape(Comment), Escape(Description),
                        Link.Href.Length > 0 ? string.Format("<link href=\"{0}\"><text>{1}</text></link>", Escape(Link.Href), Escape(Link.Text)) : string.Empty,
                        Escape(WayPointType.Key), Escape(Type));
                default:
                    return Name;
            }
        }

        /// <summary>
        /// The opening wpt element with position, elevation and time.
        /// </summary>
        protected string GpxStart()
        {
            // Invariant culture keeps a dot as the decimal separator whatever the phone's
            // language, so a latitude of 47.5 is written "47.5", never "47,5".
            CultureInfo ci = CultureInfo.InvariantCulture;
            return string.Format("<wpt lat=\"{0}\" lon=\"{1}\"><ele>{2}</ele><time>{3}</time>", Latitude.ToString(ci), Longitude.ToString(ci),
                Height.ToString(ci), DateTime.ToUniversalTime().ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'", ci));
        }

        /// <summary>
        /// SecurityElement.Escape replaces the XML special characters such as &lt; and &amp;; a
        /// null text is written as empty.
        /// </summary>
        protected static string Escape(string text)
        {
            return SecurityElement.Escape(text ?? string.Empty);
        }
    }
}
