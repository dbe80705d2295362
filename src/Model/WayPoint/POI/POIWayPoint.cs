/*
 * A map waypoint for one point of interest, holding its server ID, amenity, detail tags and a
 * geohash. SetIcon builds the marker image from an icon file in isolated storage, using Symbol if
 * it is set and otherwise the amenity's icon path.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Device.Location;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO.IsolatedStorage;

namespace MyTrax.Model.WayPoint.POI
{
    public class POIWaypoint : MapWaypoint
    {
        public long Geohash { get; set; }
        public ulong ID { get; set; }
        public Dictionary<string, string> Tags { get; set; }

        public Amenity Amenity { get; set; }

        #region Constructors

        public POIWaypoint()
        {
            Geohash = 0;
            ID = 0;
            Tags = new Dictionary<string, string>();
            Amenity = new Amenity();

        }
        public POIWaypoint(POIWaypoint other) : base(other)
        {
            Geohash = other.Geohash;
            // The copy gets its own Amenity instance and Tags dictionary, so replacing the tags on
            // one leaves the other unchanged.
            Amenity = new Amenity(other.Amenity);
            Tags = new Dictionary<string, string>(other.Tags);
            Symbol = other.Symbol;
            ID = other.ID;
        }
        #endregion //Constructors

        public override void SetIcon()
        {
            try
            {
                WayPointType = new WayPointType();
                // POIManager sets Symbol to the amenity icon path when parsing search results, so
                // the else branch serves POIs built without one.
                if (Symbol.Length > 0)
                {
                    WayPointType.IconFile = Symbol;
                    WayPointType.Key = Symbol;
                }
                else
                {
                    WayPointType.IconFile = POIManager.GetLocalIconFile(Amenity);
                    WayPointType.Key = Amenity.Icon;
                }
                WayPointType.TypeEnum = WayPointTypeEnum.Undefined;

                // The offsets are applied as given and feed only WayPointType.
                WayPointType.OffsetX = 3;
                WayPointType.OffsetY = -11;

                Image = new System.Windows.Controls.Image();


                // A missing or unreadable file throws into the empty catch, leaving WayPointType
                // set and the new Image without a source.
                using (var isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var isoFileStream = new IsolatedStorageFileStream(WayPointType.IconFile, System.IO.FileMode.Open, isoFile))
                    {
                        BitmapImage b = new BitmapImage();
                        // None turns off delayed creation, so PixelWidth and PixelHeight are known
                        // right after SetSource and can size the Image.
                        b.CreateOptions = BitmapCreateOptions.None;
                        b.SetSource(isoFileStream);


                        Image.Source = b;
                        Image.Width = b.PixelWidth;
                        Image.Height = b.PixelHeight;
                        Image.HorizontalAlignment = HorizontalAlignment.Left;
                        Image.VerticalAlignment = VerticalAlignment.Top;
                        Image.RenderTransform = new CompositeTransform();
                        Image.RenderTransformOrigin = new Point(0.5, 0.5);
                    }
                }
            }
            catch (Exception)
            {
            }

        }
        public override MapWaypoint Clone()
        {
            // The clone drops the Image so it does not reuse the source's UI element.
            return new POIWaypoint(this){ Image = null };
        }
    }
}
