/*
 * Shows and edits the name, position, description and comment of App.CurrentWaypointForDetail. On
 * load the page reads ReadOnly and IsStage from the query string, sets the app bar buttons and
 * fills the controls from the waypoint. The OK and Go buttons call CommitChanges and then
 * SaveAsNote. CommitChanges copies the edited values back onto the waypoint, and also onto the
 * map's target waypoint when App.IsWayPointEditDetailsAlsoForTarget is set. mSomethingChanged is
 * shared by the key handlers, CommitChanges and the unload handler. While the page is loaded it
 * listens for RouteLoaded, so that a route picked from the Go menu can take the user away.
 */
using System;
using System.Device.Location;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using MyTrax.Model;
using MyTrax.Model.Route;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages
{
    public partial class PageDetailNormal : PhoneApplicationPage
    {
        /// <summary>
        /// Set from the ReadOnly query parameter on load. When true, the text boxes and coordinate
        /// control cannot be edited and FillDetail hides the edit buttons.
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Set from the IsStage query parameter. A stage gets the title Stage, has app bar buttons
        /// 0 and 2 disabled and is never written as a note.
        /// </summary>
        public bool IsStage { get; set; }

        /// <summary>
        /// Instance Variables
        /// </summary>
        protected string mDescriptionIntial = "";
        /// <summary>
        /// Set by any key press in the name, description or comment box and recomputed by
        /// CommitChanges. The unload handler saves the favorites when it is true or the coordinate
        /// control reports a change.
        /// </summary>
        protected bool mSomethingChanged = false;

        public PageDetailNormal()
        {
            InitializeComponent();

            App.AppBarRenameLabels(ApplicationBar);

            IsReadOnly = false;

        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {

            // Convert.ToBoolean accepts only true or false, ignoring case, and throws
            // FormatException for any other value.
            if ( NavigationContext.QueryString.ContainsKey("ReadOnly") )
            {
                IsReadOnly = Convert.ToBoolean(NavigationContext.QueryString["ReadOnly"]);
            }


            if (NavigationContext.QueryString.ContainsKey("IsStage"))
            {
                IsStage = Convert.ToBoolean(NavigationContext.QueryString["IsStage"]);
            }

            // Make sure EditDetail flag is off, when no target is available
            if (App.IsWayPointEditDetailsAlsoForTarget && (null == App.MapProjection.View.TargetWayPoint))
            {
                App.IsWayPointEditDetailsAlsoForTarget = false;
            }

            // Removed again in the unload handler, so route loads are handled only while this page
            // is shown.
            App.RouteManager.Loader.RouteLoaded += Loader_RouteLoaded;


            // Button 0, Add, is disabled when the waypoint is already a favorite or is a stage;
            // button 2 is disabled for the current target or a stage.
            ApplicationBarIconButton appBarButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
            appBarButton.IsEnabled = !App.IsWaypointFavorite(App.CurrentWaypointForDetail) && !IsStage;
            if ( App.IsWaypointTarget(App.CurrentWaypointForDetail) || IsStage )
            {
                appBarButton = (ApplicationBarIconButton)ApplicationBar.Buttons[2];
                appBarButton.IsEnabled = false;
            }


            if (IsStage)
            {
              PageTitle.Text = "Stage";
            }
            FillDetail(App.CurrentWaypointForDetail);

            LatLonCoord.SetReadOnly(IsReadOnly);
            LatLonCoord.AppBar = ApplicationBar;

            txtName.IsReadOnly = IsReadOnly;
            Description.IsReadOnly = IsReadOnly;
            Comment.IsReadOnly = IsReadOnly;
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {

            // Unload saves the favorites list as it stands; it does not copy the text boxes onto
            // the waypoint, since that happens only in CommitChanges. Track points are skipped,
            // because their changes go to their track.
            if (mSomethingChanged || LatLonCoord.HasCoordChanged())
            {
                // Only save the point, if it has changed
                if (!IsReadOnly && (App.CurrentWaypointForDetail.GetType() != typeof(TrackWayPoint)))
                {
                    App.MapWaypointFavorites.Save();
                }
            }

            App.RouteManager.Loader.RouteLoaded -= Loader_RouteLoaded;
        }
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Back closes an open Go menu first instead of leaving the page.
            if (GoMenu.Visibility == Visibility.Visible)
            {
                GoMenu.Visibility = Visibility.Collapsed;
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Runs when a route started from the Go menu has loaded: it stops the progress bar, hides
        /// the menu, and then returns to the map or opens the route details.
        /// </summary>
        private void Loader_RouteLoaded(object sender, RouteLoadedEventArgs e)
        {
            PerformanceProgressBar.IsIndeterminate = false;
            GoMenu.Visibility = Visibility.Collapsed;

            // If we came from maps page, we need to back to there, 
            if (App.IsComeFromMap)
            {
                NavigationService.GoBack();
            }
            else
            {
                NavigationService.Navigate(new Uri("/Pages/PageTrackDetails2.xaml?ShowRoute=true", UriKind.Relative));
            }
        }

        /// <summary>
        /// Each text is put into both its editable box (Description, Comment) and its read-only
        /// block (txtDescription, txtComment). The edit buttons later switch which one of each pair
        /// is visible.
        /// </summary>
        protected void FillDetail(MapWaypoint wp)
        {
            txtName.Text = wp.Name;

            // IconFile is used as a relative URI, so it must name a resource inside the app
            // package.
            Symbol.Source = new BitmapImage(new Uri(wp.WayPointType.IconFile, UriKind.Relative));

            SetPositionText(wp.Position);
            Description.Text = wp.Description;
            // The edit box always holds the comment, so committing keeps it. When the comment
            // equals the description it is not shown, so the same text does not appear twice.
            Comment.Text = wp.Comment;

            txtDescription.Text = wp.Description;
            if (!wp.Description.Equals(wp.Comment))
            {
                txtComment.Text = wp.Comment;
            }
            PanelComment.Visibility = wp.Description.Equals(wp.Comment) ? Visibility.Collapsed : Visibility.Visible;
            
            // In read-only mode the buttons that reveal the edit boxes are hidden.
            if (IsReadOnly)
            {
                CanvasButtonDescription.Visibility = Visibility.Collapsed;
                CanvasButtonComment.Visibility = Visibility.Collapsed;
            }

            // To store intial description state
            mDescriptionIntial = wp.Description;
        }

        /// <summary>
        /// Starts mSomethingChanged from false, so keystrokes that left the text as it was do not
        /// count. Each field is compared with the waypoint before being overwritten and announced
        /// through NotifyPropertyChanged.
        /// </summary>
        protected void CommitChanges()
        {
            mSomethingChanged = false;

            // Only sometthing has changed, since it makes no sense to save otherwise
            PointD newPos = new PointD();
            // Example: if the coordinate control returns the stored point, Distance is 0.0 and the
            // position adds no change, though it is still written.
            newPos.Set(LatLonCoord.GetCoord());

            // Check if coordinate has changed
            mSomethingChanged |= (App.CurrentWaypointForDetail.Position.Distance(newPos) > 0.0);
            App.CurrentWaypointForDetail.Position.Set(newPos);
            App.CurrentWaypointForDetail.NotifyPropertyChanged("PositionText");


            // This assures, that the overlay position and the waypoint position are equal
            // otherwise the RectangleF calculation will fail
            if (App.IsWayPointEditDetailsAlsoForTarget)
            {
                App.MapProjection.View.TargetWayPoint.Position.Set(newPos);
            }

            // Check if name has Changed
            mSomethingChanged |= (!App.CurrentWaypointForDetail.Name.Equals(txtName.Text));
            App.CurrentWaypointForDetail.Name = txtName.Text;
            App.CurrentWaypointForDetail.NotifyPropertyChanged("Name");
            if (App.IsWayPointEditDetailsAlsoForTarget)
            {
                App.MapProjection.View.TargetWayPoint.Name = txtName.Text;
            }

            // Check if Description changed
            mSomethingChanged |= (!App.CurrentWaypointForDetail.Description.Equals(Description.Text));
            App.CurrentWaypointForDetail.Description = Description.Text;
            App.CurrentWaypointForDetail.NotifyPropertyChanged("Description");
            if (App.IsWayPointEditDetailsAlsoForTarget)
            {
                App.MapProjection.View.TargetWayPoint.Description = Description.Text;
            }

            // Check if Comment has Changed
            mSomethingChanged |= (!App.CurrentWaypointForDetail.Comment.Equals(Comment.Text));
            App.CurrentWaypointForDetail.Comment = Comment.Text;
            App.CurrentWaypointForDetail.NotifyPropertyChanged("Comment");
            if (App.IsWayPointEditDetailsAlsoForTarget)
            {
                App.MapProjection.View.TargetWayPoint.Comment = Comment.Text;
            }
            
            // Something has changed, and we onlt allow waypoints to be saved within waypoinlist
            if (mSomethingChanged && (App.CurrentWaypointForDetail.GetType() != typeof(TrackWayPoint)))
            {
                App.MapWaypointFavorites.Save();
            }

            // Adapt Track, if we are editing a trackpoint            
            if (App.CurrentWaypointForDetail.GetType() == typeof(TrackWayPoint))
            {
                // For a track point, the matching point in its track (found by PointIndex) is
                // moved as well, and the track statistics are recalculated to reflect the move.
                TrackWayPoint tp = (TrackWayPoint)App.CurrentWaypointForDetail;
                tp.Track.GetPoint(tp.PointIndex).Position.Set(newPos);
                tp.Track.Statistics.Calculate(tp.Track);
            }

        }

        /// <summary>
        /// Formats the position per App.MapOptions.CoordinatesFormat; used by FillDetail and the
        /// two centre buttons.
        /// </summary>
        protected void SetPositionText(PointD pos)
        {
            LatLonCoord.SetCoord(pos, App.MapOptions.CoordinatesFormat);
        }

        private void AppBar_Add(object sender, EventArgs e)
        {
            // Commits first, so the favorite is cloned from the edited values rather than the
            // loaded ones.
            CommitChanges();

            App.CloneAndAddAsFavoriteWaypoint(App.CurrentWaypointForDetail);

            // disable button, after this waypoint is added.
            ApplicationBarIconButton appBarButton = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
            appBarButton.IsEnabled = false;       
        }

        private void AppBar_OK(object sender, EventArgs e)
        {
            // Order matters: SaveAsNote keys the note by the waypoint name, which CommitChanges
            // has just updated from txtName.
            CommitChanges();
            SaveAsNote();
            NavigationService.GoBack();
        }

        private void AppBar_Go(object sender, EventArgs e)
        {
            CommitChanges();
            SaveAsNote();
            // Unlike OK, Go stays on this page; where it goes next follows from the menu
            // selection.
            App.GoMenuFadeIn(GoMenu, App.CurrentWaypointForDetail);
        }

        private void AppBarOn(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = true;
        }

        private void AppBarOff(object sender, RoutedEventArgs e)
        {
            ApplicationBar.IsVisible = false;
        }

        // Save the waypoint as note, if necessary
        protected void SaveAsNote()
        {
            // Only when something has changed
            if (mDescriptionIntial.Equals(Description.Text)) return;

            // A stage never produces a note.
            if (IsStage) return;

            // Notes are found by waypoint name. A null result creates and adds a new note, so a
            // renamed waypoint writes to a note under its new name.
            String key = (String)App.CurrentWaypointForDetail.Name;
            Note note = App.Notes[key];
            if (null == note)
            {
                note = new Note(key);
                App.Notes.Add(note);
            }
            note.Text = Description.Text;
            App.Notes.SortByDate();
            App.Notes.Save();
        }

        private void GoMenu_MenuSelected(object sender, MyTrax.Controls.GoMenuEventArgs e)
        {
            // A clone is passed rather than the waypoint shown on this page.
            App.GoMenuSelected(NavigationService, e, App.CurrentWaypointForDetail.Clone(), PerformanceProgressBar);
        }

        private void btnEditDescr_Click(object sender, RoutedEventArgs e)
        {
            // FillDetail has already filled both controls, so the swap shows the same text as an
            // editable box.
            Description.Visibility = Visibility.Visible;
            txtDescription.Visibility = Visibility.Collapsed;
        }

        private void btnEditComment_Click(object sender, RoutedEventArgs e)
        {
            Comment.Visibility = Visibility.Visible;
            txtComment.Visibility = Visibility.Collapsed;
        }

        private void btnCenterPosGPS_Click(object sender, RoutedEventArgs e)
        {
            // Only the coordinate control moves to the GPS observer position; the waypoint changes
            // on commit.
            SetPositionText(App.MapProjection.View.ObserverPosition);
        }

        private void btnCenterMap_Click(object sender, RoutedEventArgs e)
        {
            SetPositionText(App.MapProjection.View.MapWorldCenterPosition);
        }

        private void txtName_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key counts, even one that leaves the text as it was; CommitChanges recomputes
            // the flag by comparing values.
            this.mSomethingChanged = true;
        }

        private void Description_KeyUp(object sender, KeyEventArgs e)
        {
            this.mSomethingChanged = true;
        }
 
        private void Comment_KeyUp(object sender, KeyEventArgs e)
        {
            this.mSomethingChanged = true;
        }
    }
}
