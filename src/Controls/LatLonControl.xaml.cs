/*
 * Shows and edits one coordinate, either in degrees and decimal minutes split into degree and
 * minute text boxes, or as UTM zone, easting and northing. SetCoord stores the point in LatLon,
 * records the format, fills the matching boxes and shows their canvas. GetCoord joins the box
 * texts back into a string and parses it through the same CoordFormat, and HasCoordChanged
 * compares that result with the stored point. SetCoord should therefore run first, since the
 * format type it sets decides how GetCoord parses. Focus handlers hide the application bar while a
 * box is being edited.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.Model;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;

namespace MyTrax.Controls
{
    public partial class LatLonControl : UserControl
    {
        /// <summary>
        /// Optional application bar hidden while a coordinate box has focus; while null, the focus
        /// handlers do nothing.
        /// </summary>
        public IApplicationBar AppBar { get; set; }
        /// <summary>
        /// Point last passed to SetCoord, used by HasCoordChanged as the value to compare against.
        /// </summary>
        public PointD LatLon { get; set; }
        
        /// <summary>
        /// Its Type selects both how SetCoord splits the text and how GetCoord parses it back, so
        /// the two stay in the same format.
        /// </summary>
        protected CoordFormat mFormat = new CoordFormat();

        public LatLonControl()
        {
            InitializeComponent();
            AppBar = null;
            LatLon = new PointD();
            mFormat.Type = CoordFormatType.DMM;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// DMM splits each formatted string at the degree sign, so the text before it goes into the
        /// degree box and everything after it into the minute box. UTM removes commas, splits on
        /// spaces and puts the first three tokens into zone, easting and northing. Any other type
        /// only stores the point and format.
        /// </summary>
        public void SetCoord(PointD p, CoordFormatType t = CoordFormatType.DMM)
        {
            LatLon.Set(p);
            mFormat.Type = t;
            switch (mFormat.Type)
            {
                case CoordFormatType.DMM:
                    {
                        string pos1 = mFormat.GetLatitude(p);
                        string pos2 = mFormat.GetLongitude(p);
                        // A formatted value without a degree sign yields a one-element array, and
                        // the index 1 read below would then throw.
                        string[] pos_part1 = pos1.Split('°');
                        string[] pos_part2 = pos2.Split('°');
                        LatitudeDegree.Text = pos_part1[0];
                        Latitude.Text = pos_part1[1];
                        LongitudeDegree.Text = pos_part2[0];
                        Longitude.Text = pos_part2[1];
                        LatLonFormatCanvas.Visibility = Visibility.Visible;
                    }
                    break;
                case CoordFormatType.UTM:
                    {
                        string pos = mFormat.GetConverted(p);
                        pos = pos.Replace(",", "");
                        string[] pos_part = pos.Split(' ');
                        UTMZone.Text = pos_part[0];
                        UTMEasting.Text = pos_part[1];
                        UTMNorthing.Text = pos_part[2];
                        UTMFormatCanvas.Visibility = Visibility.Visible;
                    }
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the text in the shape SetCoord split it from, for example degree box "47" and
        /// minute box "12.345'N" become "47°12.345'N". Longitude is passed before latitude. The UTM
        /// zone is upper-cased before parsing. For a type other than DMM or UTM, a new default
        /// PointD is returned.
        /// </summary>
        public PointD GetCoord()
        {
            PointD p = new PointD();
            switch (mFormat.Type)
            {
                case CoordFormatType.DMM:
                    p.Set(
                        mFormat.GetLongitude(string.Format("{0}°{1}", LongitudeDegree.Text, Longitude.Text)),
                        mFormat.GetLatitude(string.Format("{0}°{1}", LatitudeDegree.Text, Latitude.Text)), true
                        );
                    break;
                case CoordFormatType.UTM:
                    p.Set(
                        mFormat.GetConvertedAsPoint(string.Format("{0} {1} {2}", UTMZone.Text.ToUpper(), UTMEasting.Text, UTMNorthing.Text))
                        );
                    break;
            }
            return p;
        }

        /// <summary>
        /// Compares the two points as formatted strings rather than as numbers, so differences too
        /// small to show in the current format do not count as a change.
        /// </summary>
        public bool HasCoordChanged()
        {
            PointD p = GetCoord();
            return !mFormat.GetConverted(LatLon).Equals(mFormat.GetConverted(p));
        }

        /// <summary>
        /// Only the four DMM boxes are affected; the UTM boxes keep their state.
        /// </summary>
        public void SetReadOnly(bool ro)
        {
            Latitude.IsReadOnly = ro;
            LatitudeDegree.IsReadOnly = ro;
            Longitude.IsReadOnly = ro;
            LongitudeDegree.IsReadOnly = ro;
        }

        #region LayoutHandlingEtc

        /// <summary>
        /// Frees screen space for the keyboard while a box is edited.
        /// </summary>
        private void EventGotFocus(object sender, RoutedEventArgs e)
        {
            if (AppBar != null) AppBar.IsVisible = false;
        }

        /// <summary>
        /// Restores the bar hidden by EventGotFocus.
        /// </summary>
        private void EventLostFocus(object sender, RoutedEventArgs e)
        {
            if (AppBar != null) AppBar.IsVisible = true;
        }
        #endregion
    }
}
