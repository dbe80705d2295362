/*
 * Drives the running app through PhoneHost with text commands: fixes, taps, app bar and menu
 * indexes, list selections and replies to message boxes. The tests then check the shared statics
 * behind the pages, chiefly App.TrackingManager, App.MapOptions and App.MapProjection. All tests
 * in the Phone collection share one host, so each restores the options it changes and deletes the
 * tracks it saves. Dispose then walks back to the page the test began on. Fixes stay near
 * 49.5/8.5, and track points move north in fixed latitude steps, so lengths and distances can be
 * worked out from the indexes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using MyTrax.Host;
using MyTrax.Model;
using MyTrax.Model.Route;
using MyTrax.Model.Track;
using MyTrax.Model.WayPoint;
using Xunit;

namespace MyTrax.Tests
{
    [Collection("Phone")]
    public class TrackJobTests : IDisposable
    {
        /// <summary>
        /// Shared host from the fixture; its Page is whatever page is currently shown.
        /// </summary>
        readonly PhoneHost host;
        /// <summary>
        /// Page shown when the test began, the target for Dispose.
        /// </summary>
        readonly object start;

        public TrackJobTests(PhoneFixture phone)
        {
            host = phone.Host;
            start = host.Page;
        }

        // Back to the page the test started on, short of leaving the start page of the app.
        public void Dispose()
        {
            // At most ten backs, so a page that never returns to the start cannot loop forever.
            for (int i = 0; i < 10 && host.Page != start && !(host.Page is MainPanorama); i++)
            {
                host.Execute("back");
            }
        }

        // Walks north from 49.5/8.5 in steps of about 22 m, climbing by the given height a step.
        void Walk(int from, int to, double climb = 0)
        {
            for (int i = from; i < to; i++)
            {
                // Each fix is sent as latitude, longitude and height. With climb 1, step i is at
                // height 100 + i, and index 20 lies at latitude 49.504.
                host.Execute(string.Format(CultureInfo.InvariantCulture, "gps {0} 8.5 {1}", 49.5 + i * 0.0002, 100 + i * climb));
            }
        }

        // Saves a straight track of the given number of points (about 111 m apart) through the tracking manager.
        static Track SaveTrack(string name, int points)
        {
            var track = new Track { Name = name };
            for (int i = 0; i < points; i++)
            {
                // Heights rise 100, 110, 120 and so on, one point per 0.001° of latitude.
                track.AddPoint(new PointD(8.6, 49.6 + i * 0.001), 100 + i * 10);
            }
            App.TrackingManager.SaveTrack(track);
            return track;
        }

        void AppBar(string icon)
        {
            // Buttons are looked up by a fragment of their icon path, so the tests do not depend
            // on button order. If no icon matches, FindIndex gives -1 and that index is sent.
            var buttons = ((ApplicationBar)host.Page.ApplicationBar).Buttons.Cast<ApplicationBarIconButton>().ToList();
            host.Execute("appbar " + buttons.FindIndex(b => b.IconUri.OriginalString.Contains(icon)));
        }

        void OpenTrackManagerAt(Track track)
        {
            host.Open("/Pages/PageTrackManager.xaml?FirstPageTracks=true");
            // The list index is read from the manager's Tracks, so the page is assumed to show the
            // tracks in that order.
            host.Execute("select TracksListBox " + App.TrackingManager.Tracks.IndexOf(track));
        }

        [Fact]
        public void RecordPauseContinueStopSavesTheTrack()
        {
            int before = App.TrackingManager.Tracks.Count;
            // The host's fixes come faster than a walker's, so the speed-dependent minimum distance is switched off.
            App.TrackingManager.RecordDynamicMinDistance = false;
            Walk(0, 2);
            // The two fixes before opening the page give the recording a current position.
            host.Open("/Pages/PageTrackDetails2.xaml?ShowRecord=true");
            host.Execute("tap CanvasRecordOff");
            Walk(2, 6, 1);
            host.Execute("tap CanvasRecordOn");
            Assert.Equal(TrackingState.Paused, App.TrackingManager.TrackingState);
            host.Execute("tap CanvasPause");
            Walk(6, 9, 1);
            Track recorded = App.TrackingManager.RecordTrack;
            // Fixes 2 to 5 fill the first segment; after the pause has been continued, fixes 6 to
            // 8 open a second one.
            Assert.Equal(new[] { 4, 3 }, recorded.Path.Select(s => s.Points.Count));
            // The reply is given before the stop, which asks for it.
            host.Execute("answer ok");
            host.Execute("tap CanvasStop");
            Assert.Equal(TrackingState.Stopped, App.TrackingManager.TrackingState);
            Assert.Equal(before + 1, App.TrackingManager.Tracks.Count);
            Assert.Equal(7, recorded.Statistics.Points);
            // Each step is about 22.24 m, so 3 gaps in the first segment and 2 in the second give
            // about 111.2 m. The 1 m climbs add almost nothing, and the gap between the segments
            // is not counted.
            Assert.InRange(recorded.Statistics.Length, 110, 112);
            App.TrackingManager.DeleteTrack(recorded, false);
            App.TrackingManager.RecordDynamicMinDistance = true;
        }

        [Fact]
        public void RecordingPausesOnItsOwnIsAutosavedAndResumedByTheStartPage()
        {
            TrackingManager manager = App.TrackingManager;
            manager.RecordDynamicMinDistance = false;
            // Stillness longer than this, in the same unit as the 1.5 second wait below, pauses
            // the recording. With no autosave interval, the recording is saved on every point, so
            // its file exists on storage.
            manager.RecordAutoSegmentPauseDuration = 1;
            manager.RecordAutoSaveIntervalSeconds = 0;
            try
            {
                Walk(60, 62);
                host.Open("/Pages/PageTrackDetails2.xaml?ShowRecord=true");
                host.Execute("tap CanvasRecordOff");
                Walk(62, 65);
                host.Execute("wait 1.5");
                // Repeats the fix of index 64: no movement after the wait, so the recording
                // pauses.
                Walk(64, 65);
                Assert.Equal(TrackingState.Paused, manager.TrackingState);
                Walk(66, 67);
                // Fix 66 moves again and the recording resumes.
                Assert.Equal(TrackingState.Recording, manager.TrackingState);
                Assert.True(manager.RecordTrackExists());

                Track before = manager.RecordTrack;
                host.Open("/MainPanorama.xaml");
                // Opening the start page loads the recording again as a new Track instance. It
                // holds 62 to 64 in one segment and 66 in a second, and the autosaved file is no
                // longer there.
                Assert.NotSame(before, manager.RecordTrack);
                Assert.Equal(new[] { 3, 1 }, manager.RecordTrack.Path.Select(seg => seg.Points.Count));
                Assert.False(manager.RecordTrackExists());

                // Leaving the start page asks whether to stop the recording, and saves it.
                Track resumed = manager.RecordTrack;
                host.Execute("answer ok");
                host.Execute("back");
                Assert.Null(manager.RecordTrack);
                // The stopped recording is saved into Tracks as the same instance, under its file
                // name.
                Assert.Same(resumed, manager.Tracks[resumed.FileName]);
                manager.DeleteTrack(resumed, false);
            }
            finally
            {
                // Puts the manager's settings back to the values 300, 300 and true, and stops a
                // recording that is still running if an assertion failed.
                manager.RecordAutoSegmentPauseDuration = 300;
                manager.RecordAutoSaveIntervalSeconds = 300;
                manager.RecordDynamicMinDistance = true;
                if (manager.RecordTrack != null)
                    manager.SetState(TrackingState.Stopped);
            }
        }

        [Fact]
        public void RecordingStartedFromTheMapGoesOnAfterATombstone()
        {
            // The manager that will be lost at the tombstone; the app builds a new one afterwards.
            TrackingManager lost = App.TrackingManager;
            lost.RecordDynamicMinDistance = false;
            Walk(80, 82);
            // The map shows its record button while not recording only with this option.
            App.MapOptions.RecordButtonInMapAlways = true;
            host.Open("/Pages/PageMap3.xaml");
            host.Execute("tap ButtonPlay");
            // The option is only needed to show the button, so it is reset before recording
            // starts.
            App.MapOptions.RecordButtonInMapAlways = false;
            host.Execute("tap CanvasRecordOff");
            Walk(82, 85);
            // Deactivating saves the recording state; its file name is taken before the manager is
            // dropped.
            host.Execute("deactivate");
            string file = lost.RecordTrack.FileName;
            // A tombstone ends the process: the statics are gone and the app builds them again from what it saved.
            App.TrackingManager = null;
            // false means the instance was not preserved, as after a real tombstone.
            PhoneApplicationService.Current.RaiseActivated(false);
            // The old manager is detached from its track before being stopped, so stopping it
            // cannot act on the recording the new manager carries on.
            lost.RecordTrack = null;
            lost.SetState(TrackingState.Stopped);
            // Reading App.TrackingManager now gives the rebuilt manager.
            TrackingManager manager = App.TrackingManager;
            try
            {
                Assert.Equal(TrackingState.Recording, manager.TrackingState);
                Assert.Equal(file, manager.RecordTrack.FileName);
                Assert.Equal(3, manager.RecordTrack.GetPointsCount());
                // Set again on the new instance, since the earlier setting went with the old one.
                manager.RecordDynamicMinDistance = false;
                Walk(85, 86);
                // The three fixes from before the tombstone are kept, and the next fix is added to
                // the same track.
                Assert.Equal(4, manager.RecordTrack.GetPointsCount());
            }
            finally
            {
                manager.RecordDynamicMinDistance = true;
                manager.SetState(TrackingState.Stopped);
                manager.DeleteTrack(manager.Tracks[file], false);
            }
        }

        [Fact]
        public void ARecordingBeforeItsFirstFixShowsItsPageAndThenEachPointOnAMapWithABorderedStroke()
        {
            TrackingManager manager = App.TrackingManager;
            manager.RecordDynamicMinDistance = false;
            TrackingStrokeType stroke = App.MapOptions.StrokeType;
            App.MapOptions.StrokeType = TrackingStrokeType.WhiteBorderline;
            try
            {
                host.Open("/Pages/PageTrackDetails2.xaml?ShowRecord=true");
                host.Execute("tap CanvasRecordOff");
                // Recording started without a fix; leaving and reopening the page must show it
                // without a crash.
                host.Execute("back");
                host.Open("/Pages/PageTrackDetails2.xaml?ShowRecord=true");
                // Execute returns the host's output, which is searched for a crash report.
                Assert.DoesNotContain("unhandled exception", host.Execute("wait 0.1"));
                host.Open("/Pages/PageMap3.xaml");
                // Three fixes, each about 22 m north of the last, are drawn with the bordered
                // stroke, and the output of all three is joined for the check.
                string shown = string.Concat(Enumerable.Range(90, 3).Select(i => host.Execute(string.Format(CultureInfo.InvariantCulture, "gps {0} 8.5", 49.5 + i * 0.0002))));
                Assert.DoesNotContain("unhandled exception", shown);
            }
            finally
            {
                App.MapOptions.StrokeType = stroke;
                manager.RecordDynamicMinDistance = true;
                // Only a recording that is still running is stopped and its saved track removed;
                // Tracks gives null for a file it does not hold.
                if (manager.RecordTrack != null)
                {
                    string file = manager.RecordTrack.FileName;
                    manager.SetState(TrackingState.Stopped);
                    if (manager.Tracks[file] != null)
                        manager.DeleteTrack(manager.Tracks[file], false);
                }
            }
        }

        [Fact]
        public void StatisticsOfASmallTrack()
        {
            var track = new Track();
            DateTime t0 = new DateTime(2024, 5, 1, 10, 0, 0);
            double[] heights = { 100, 120, 110, 150 };
            for (int i = 0; i < heights.Length; i++)
            {
                track.AddPoint(new PointD(8.6, 49.6 + i * 0.001), heights[i]).Timestamp = t0.AddMinutes(i * 5);
            }
            // Points are 0.001° apart, about 111.2 m, and lengths include the height changes.
            // Flat, the track would be 333.6 m; with climbs of 20, -10 and 40 m, it is 113.0 +
            // 111.6 + 118.2 ≈ 342.8 m. The duration is 3 × 5 min = 900 s, the climb 20 + 40, the
            // descent 10.
            track.Statistics.Calculate(track, -1);
            Assert.InRange(track.Statistics.Length, 342, 344);
            Assert.Equal(900, track.Statistics.Duration, 0);
            Assert.Equal(60, track.Statistics.ClimbHeight, 0);
            Assert.Equal(10, track.Statistics.DescentHeight, 0);
            Assert.Equal(4, track.Statistics.Points);
        }

        [Fact]
        public void TrackManagerSortsByLengthAndDeletesSeveral()
        {
            // Saved in an order that is none of the sorted orders, so the assertion shows that the
            // sort happened.
            Track[] saved = { SaveTrack("sort long", 6), SaveTrack("sort short", 2), SaveTrack("sort middle", 4) };
            TracksSortBy method = App.TrackingManager.SortMethod;
            bool descend = App.TrackingManager.SortDescend;
            App.TrackingManager.SortDescend = false;
            host.Open("/Pages/PageTrackManager.xaml?FirstPageTracks=true");
            host.Execute("appbar 0");
            host.Execute("select SortBy 1");
            // Only the tracks of this test are compared; the others the manager holds are left
            // out.
            Assert.Equal(new[] { "sort short", "sort middle", "sort long" }, App.TrackingManager.Tracks.Where(t => t.Name.StartsWith("sort ")).Select(t => t.Name));

            // The menu entry lets the list take several selections, which are then deleted after
            // the confirmation, answered in advance.
            host.Execute("menu 2");
            foreach (Track t in saved)
            {
                host.Execute("select TracksListBox " + App.TrackingManager.Tracks.IndexOf(t));
            }
            host.Execute("answer ok");
            host.Execute("appbar 0");
            Assert.DoesNotContain(App.TrackingManager.Tracks, t => t.Name.StartsWith("sort "));
            // Restores the user's sort settings and sorts again, so later tests see the usual
            // order.
            App.TrackingManager.SortMethod = method;
            App.TrackingManager.SortDescend = descend;
            App.TrackingManager.Sort();
        }

        [Fact]
        public void DetailsShowTheStatisticsAndKeepNameTypeAndColour()
        {
            Track track = SaveTrack("before rename", 3);
            OpenTrackManagerAt(track);
            // The second app bar button opens the details of the selected track.
            host.Execute("appbar 1");
            Assert.Equal("PageTrackDetails2", host.Page.GetType().Name);
            Assert.Equal(track.Statistics.LengthString, ((System.Windows.Controls.TextBlock)host.Find("txtStatLength")).Text);
            // The height chart starts at the second point.
            var heights = (System.Collections.Generic.IEnumerable<MyTrax.Pages.ChartLabelValue>)((FrameworkElement)host.Find("chartHeight")).DataContext;
            Assert.Equal(new double[] { 110, 120 }, heights.Select(v => v.val));
            host.Execute("tap imgForwSlow");
            // One step forward moves the slider to the first of the three points.
            Assert.Equal("1 / 3", ((System.Windows.Controls.TextBlock)host.Find("SliderLabel")).Text);
            host.Execute("tap ButtonFullscreen");
            Assert.Equal("PageTrackDetailMap", host.Page.GetType().Name);
            host.Execute("back");
            host.Execute("type txtName after rename");
            // Icon 2 and colour box 1 are expected back as Bike and red after saving.
            host.Execute("select TrackTypeIcon 2");
            host.Execute("tap RectColor");
            host.Execute("tap Box1");
            host.Execute("appbar 0");
            host.Execute("back");
            Assert.IsType<MyTrax.Pages.PageTrackManager>(host.Page);
            // Reloading the index checks what was written to storage, not the Track object still
            // in memory.
            App.TrackingManager.LoadIndex();
            Track reloaded = App.TrackingManager.Tracks[track.FileName];
            Assert.Equal("after rename", reloaded.Name);
            Assert.Equal(TrackType.Bike, reloaded.Statistics.Type);
            Assert.Equal(System.Windows.Media.Colors.Red, reloaded.MapColor);
            App.TrackingManager.DeleteTrack(reloaded, false);
        }

        [Fact]
        public void ReduceInDetailsIsSavedOnBack()
        {
            Track track = new Track { Name = "to reduce" };
            for (int i = 0; i < 5; i++)
            {
                // The five points lie on one straight line, so reducing keeps only the two end
                // points.
                track.AddPoint(new PointD(8.6 + i * 0.00001, 49.6 + i * 0.001), 100);
            }
            App.TrackingManager.SaveTrack(track);
            OpenTrackManagerAt(track);
            host.Execute("appbar 1");
            AppBar("edit");
            host.Execute("tap TrackEditMenu.SPReduce");
            host.Execute("answer ok");
            host.Execute("back");
            // The reduced track is saved when the details page is left with back.
            Assert.Equal(2, App.TrackingManager.Tracks[track.FileName].GetPointsCount());
            App.TrackingManager.DeleteTrack(track, false);
        }

        [Fact]
        public void DuplicateKeepsTheSourceAndReverseSavesTheCopyTurnedRound()
        {
            SaveTrack("two ways", 3);
            OpenTrackManagerAt(App.TrackingManager.Tracks.GetByName("two ways"));
            host.Execute("appbar 1");
            AppBar("edit");
            // Duplicating leaves the page showing the copy, named with a 2 appended, so Reverse
            // applies to the copy only.
            host.Execute("tap TrackEditMenu.SPDuplicate");
            AppBar("edit");
            host.Execute("tap TrackEditMenu.SPReverse");
            host.Execute("back");
            // Fresh Track objects with just the file names are loaded from storage, so what was
            // saved is compared.
            Track source = new Track { FileName = App.TrackingManager.Tracks.GetByName("two ways").FileName };
            Track copy = new Track { FileName = App.TrackingManager.Tracks.GetByName("two ways2").FileName };
            App.TrackingManager.LoadTrack(source, App.WayPointTypes);
            App.TrackingManager.LoadTrack(copy, App.WayPointTypes);
            Assert.Equal(49.6, source.GetPoint(0).Position.Latitude, 6);
            // Reversed, the copy starts at the source's last point, 49.6 + 2 × 0.001.
            Assert.Equal(49.602, copy.GetPoint(0).Position.Latitude, 6);
            App.TrackingManager.DeleteTrack(App.TrackingManager.Tracks[source.FileName], false);
            App.TrackingManager.DeleteTrack(App.TrackingManager.Tracks[copy.FileName], false);
        }

        [Fact]
        public void GoInTheTrackManagerShowsAndHidesTheTrack()
        {
            Track track = SaveTrack("shown", 3);
            OpenTrackManagerAt(track);
            // The same button shows the track and then hides it again.
            host.Execute("appbar 2");
            Assert.True(track.IsActive);
            host.Execute("appbar 2");
            Assert.False(track.IsActive);
            host.Execute("answer ok");
            host.Execute("menu 0");
            // After the confirmed delete, Tracks returns null for the file.
            Assert.Null(App.TrackingManager.Tracks[track.FileName]);
        }

        [Fact]
        public void GoInTheDetailsOpensTheMapWithoutTheTrackManagerBehind()
        {
            Track track = SaveTrack("go from details", 3);
            OpenTrackManagerAt(track);
            host.Execute("appbar 1");
            AppBar("go");
            Assert.StartsWith("PageMap", host.Page.GetType().Name);
            Assert.True(track.IsActive);
            host.Execute("back");
            // The map page replaces both the details and the track manager, so one back reaches
            // the start page.
            Assert.Same(start, host.Page);
            App.TrackingManager.DeactivateTrack(track);
            App.TrackingManager.DeleteTrack(track, false);
        }

        [Fact]
        public void PlaybackAtAPointShowsTheTimeUpToThatPoint()
        {
            var track = new Track { Name = "quarter hours" };
            for (int i = 0; i < 5; i++)
            {
                // Points are 15 minutes apart.
                track.AddPoint(new PointD(8.6, 49.6 + i * 0.007), 100).Timestamp = new DateTime(2024, 5, 1, 8, 0, 0).AddMinutes(15 * i);
            }
            App.TrackingManager.SaveTrack(track);
            OpenTrackManagerAt(track);
            host.Execute("appbar 1");
            host.Execute("tap imgFlagRed");
            host.Execute("tap imgForwSlow");
            host.Execute("tap imgForwSlow");
            Assert.Equal("2 / 5", ((System.Windows.Controls.TextBlock)host.Find("SliderLabel")).Text);
            // Two steps from the red flag reach point 2, which is 2 × 15 = 30 minutes after the
            // start.
            Assert.Equal(UnitFormat.GetTimeText(30 * 60), ((System.Windows.Controls.TextBlock)host.Find("lblMapTime")).Text);
            App.TrackingManager.DeleteTrack(track, false);
        }

        [Fact]
        public void PageGpsShowsLatitudeAndLongitudeInTheirFieldsInDmmAndUtm()
        {
            Walk(0, 1);
            host.Open("/Pages/PageGPS.xaml");
            // DMM: latitude 49.5 is 49°30.000' and longitude 8.5 is 008°30.000', with the
            // longitude degrees in three digits.
            Assert.Equal("N 49°30.000'", ((System.Windows.Controls.TextBlock)host.Find("txtLat")).Text);
            Assert.Equal("E 008°30.000'", ((System.Windows.Controls.TextBlock)host.Find("txtLon")).Text);
            // The format is switched to UTM and checked on the GPS page, then switched back to
            // DMM, which the test leaves set.
            foreach (string format in new[] { "radCoordUTM", "radCoordDMM" })
            {
                host.Open("/Pages/PageSettings.xaml?WithoutLiveTile=true");
                host.Execute("check " + format);
                host.Execute("appbar 0");
                if (format == "radCoordUTM")
                {
                    host.Open("/Pages/PageGPS.xaml");
                    Assert.Matches("^[0-9]{7}$", ((System.Windows.Controls.TextBlock)host.Find("txtLat")).Text);
                    // In UTM the latitude field holds a seven-digit northing and the longitude
                    // field holds zone 32U with a six-digit easting.
                    Assert.Matches("^32U [0-9]{6}$", ((System.Windows.Controls.TextBlock)host.Find("txtLon")).Text);
                }
            }
            Assert.Equal(CoordFormatType.DMM, App.CoordFormat.Type);
        }

        [Fact]
        public void PageGpsSwitchesTheGpsOffAndOn()
        {
            Walk(20, 21);
            host.Open("/Pages/PageGPS.xaml");
            host.Execute("check chkGPSEnable");
            host.Execute("back");
            // Checking the box toggles the setting; the first toggle turns the GPS off.
            Assert.False(App.MapOptions.GPSLocationServiceUse);
            Walk(21, 22);
            // The observer stays at the fix of index 20, since fix 21 at 49.5042 arrived while the
            // GPS was off.
            Assert.Equal(49.504, App.MapProjection.View.ObserverPosition.Latitude, 6);
            host.Open("/Pages/PageGPS.xaml");
            host.Execute("check chkGPSEnable");
            host.Execute("back");
            Assert.True(App.MapOptions.GPSLocationServiceUse);
            Walk(22, 23);
            // Switched back on, fix 22 at 49.5044 moves the observer.
            Assert.Equal(49.5044, App.MapProjection.View.ObserverPosition.Latitude, 6);
        }

        [Fact]
        public void CompassTargetFromFavoritesAlarmsNearAndIsCancelled()
        {
            var favorite = new MapWaypoint { Name = "compass target", Position = new PointD(8.5, 49.51) };
            App.MapWaypointFavorites.Add(favorite);
            Walk(40, 42);
            host.Open("/Pages/PageWaypoints2.xaml");
            host.Execute("select FavListBox " + App.MapWaypointFavorites.IndexOf(favorite));
            host.Execute("appbar 3");
            host.Execute("tap GoMenu.ButtonCompass");
            Assert.Equal("PageMonitor", host.Page.GetType().Name);
            Assert.Equal("compass target", App.MapProjection.View.TargetWayPoint.Name);
            int vibrations = Microsoft.Devices.VibrateController.Default.Started.Count;
            host.Execute("compass 90");
            // The walk ends at 49.5098, about 22 m short of the target at 49.51, close enough for
            // the near alarm to vibrate.
            Walk(42, 50);
            Assert.Equal("090°", ((System.Windows.Controls.TextBlock)host.Find("TextHeadingValue")).Text);
            Assert.EndsWith("m", ((System.Windows.Controls.TextBlock)host.Find("TextDistanceValue")).Text);
            Assert.True(Microsoft.Devices.VibrateController.Default.Started.Count > vibrations);
            host.Execute("answer ok");
            // With the reply in advance, tapping Info5 resets the trip counter to zero.
            host.Execute("tap Info5");
            Assert.Equal(0, App.MapProjection.View.TripCounter);
            host.Execute("answer ok");
            // Cancelling the target also goes through a prompt, answered just before.
            AppBar("nogo");
            Assert.Null(App.MapProjection.View.TargetWayPoint);
            App.MapWaypointFavorites.Remove(favorite);
        }

        [Fact]
        public void TheCompassAsksForCalibrationAndTheCalibrationPageShowsTheAccuracy()
        {
            host.Open("/Pages/PageMonitor.xaml");
            host.Execute("calibrate");
            Assert.Equal("PageCalibrate", host.Page.GetType().Name);
            // The monitor page stopped the compass when it was left: these readings leave its heading average alone.
            host.Execute("compass 90 12");
            Assert.Contains("TextAccuracyValue Text=\"12°\"", host.Execute("screen"));
            host.Execute("compass 90 25");
            Assert.Contains("TextAccuracyValue Text=\"25°\"", host.Execute("screen"));
            host.Execute("appbar 0");
            Assert.Equal("PageMonitor", host.Page.GetType().Name);
        }

        [Fact]
        public void GoOpensTheMapWhichOffersToCancelTheReachedTargetAndCenterMapCentresIt()
        {
            var favorite = new MapWaypoint { Name = "map target", Position = new PointD(8.52, 49.52) };
            App.MapWaypointFavorites.Add(favorite);
            App.IsComeFromCompass = false;
            host.Open("/Pages/PageWaypoints2.xaml");
            host.Execute("select FavListBox " + App.MapWaypointFavorites.IndexOf(favorite));
            host.Execute("appbar 3");
            host.Execute("tap GoMenu.ButtonGo");
            Assert.StartsWith("PageMap", host.Page.GetType().Name);
            Assert.Equal("map target", App.MapProjection.View.TargetWayPoint.Name);
            App.MapOptions.ShowTargetReachedMessage = true;
            // With the reached message on, a fix about 11 m from the target raises the message;
            // after ok and a fix at the target, the target is cancelled.
            host.Execute("gps 49.5201 8.52");
            host.Execute("answer ok");
            host.Execute("gps 49.52 8.52");
            host.Execute("wait 0.5");
            App.MapOptions.ShowTargetReachedMessage = false;
            Assert.Null(App.MapProjection.View.TargetWayPoint);

            host.Open("/Pages/PageWaypoints2.xaml");
            host.Execute("select FavListBox " + App.MapWaypointFavorites.IndexOf(favorite));
            host.Execute("appbar 3");
            host.Execute("tap GoMenu.ButtonCenter");
            // Centring on the favourite also stops the map following the observer, so the test
            // turns following back on.
            Assert.Equal(49.52, App.MapProjection.View.MapWorldCenterPosition.Latitude, 6);
            Assert.False(App.MapProjection.View.ObserverCenterMap);
            App.MapProjection.View.ObserverCenterMap = true;
            App.MapWaypointFavorites.Remove(favorite);
        }

        [Fact]
        public void ANewTrackDrawnOnTheMapIsSavedAndShown()
        {
            int before = App.TrackingManager.Tracks.Count, zoom = App.MapProjection.View.Zoom;
            host.Open("/Pages/PageMap3.xaml");
            // The track's points show on the map from zoom 16 on.
            while (App.MapProjection.View.Zoom < 16)
                host.Execute("tap ButtonZoomIn");
            // The tap opens the position info, from which a new track is started in edit mode.
            host.Execute("tap HereMap 240 300");
            host.Execute("wait 0.5");
            host.Execute("tap MapPositionInfo.ButtonInfo");
            host.Execute("tap MapPositionInfoButtons.ButtonTrack_Click");
            Assert.True(App.TrackingManager.IsEditMode);
            host.Execute("tap HereMap 300 200");
            host.Execute("tap HereMap 350 150");
            // Points the edit track holds after the two taps.
            int points = App.TrackingManager.EditTrack.GetPointsCount();
            // Back ends adding; the point at 300,200 is moved 50 px down, the one at 350,150 deleted.
            host.Execute("back");
            host.Execute("tap HereMap 300 200");
            host.Execute("tap TrackPointEditButtons.ButtonMove");
            host.Execute("drag TrackMoveInfoIcon 0 0 0 50");
            host.Execute("appbar 0");
            host.Execute("tap HereMap 350 150");
            host.Execute("tap TrackPointEditButtons.ButtonDelete_Click");
            // Taken before saving: the geographic point at 300,250, where the moved point should
            // now lie.
            System.Device.Location.GeoCoordinate moved = ((Microsoft.Phone.Maps.Controls.Map)host.Find("HereMap")).ConvertViewportPointToGeoCoordinate(new Point(300, 250));
            host.Execute("answer ok");
            // The output of the saving step contains the save message.
            Assert.Contains(AppResources.String_Save_Track, host.Execute("appbar 0"));
            Assert.False(App.TrackingManager.IsEditMode);
            Assert.Equal(before + 1, App.TrackingManager.Tracks.Count);
            Track drawn = App.TrackingManager.Tracks.Cast<Track>().Last(t => t.Name.StartsWith(AppResources.String_MyTrack));
            Assert.Equal(points - 1, drawn.GetPointsCount());
            // After the delete the track holds points - 1 points, and the moved point is now
            // second from the end, within a metre of that spot.
            Assert.InRange(GeoMath.DistanceMeters(drawn.GetPoint(points - 2).Position, new PointD(moved.Longitude, moved.Latitude)), 0, 1);
            Assert.True(drawn.IsActive);
            App.TrackingManager.DeactivateTrack(drawn);
            App.TrackingManager.DeleteTrack(drawn, false);
            // Zooms out again to the zoom the test started with.
            while (App.MapProjection.View.Zoom > zoom)
                host.Execute("tap ButtonZoomOut");
        }

        [Fact]
        public void TrialRefusesTheTwentiethTarget()
        {
            int counter = App.TargetCounter;
            // At 20 targets the trial refuses another; the message is answered with cancel before
            // it is shown.
            App.TargetCounter = 20;
            host.Execute("answer cancel");
            App.SetTarget(new MapWaypoint { Name = "refused", Position = new PointD(8.5, 49.5) });
            // The null-conditional also passes when no target is set at all.
            Assert.NotEqual("refused", App.MapProjection.View.TargetWayPoint?.Name);
            // The last message shown ends with the counter value.
            Assert.EndsWith(" 20", MessageBox.Shown.Last());
            App.TargetCounter = counter;
        }

        /// <summary>
        /// Photo of both waypoints in the route test.
        /// </summary>
        const string Photo = "http://mw2.google.com/mw-panoramio/photos/thumbnail/1.jpg";

        [Fact]
        public void RouteFromAToBLoadsAsATrackWithManeuvers()
        {
            App.CurrentWaypointForDetail = new PanoramioWayPoint { Name = "A", PhotoFile = Photo, Position = new PointD(11.5, 48.1) };
            host.Open("/Pages/PageDetailPanoramio.xaml");
            AppBar("go");
            // The first waypoint becomes the start of the route.
            host.Execute("tap GoMenu.ButtonRouteA");
            host.Execute("back");
            App.CurrentWaypointForDetail = new PanoramioWayPoint { Name = "B", PhotoFile = Photo, Position = new PointD(11.51, 48.11) };
            host.Open("/Pages/PageDetailPanoramio.xaml");
            AppBar("go");
            host.Execute("tap GoMenu.ButtonRouteAB");
            // Lets the host run so the route request can complete and the details page open.
            host.Run(2);
            Assert.Equal("PageTrackDetails2", host.Page.GetType().Name);
            Track route = App.RouteManager.ActiveRoute;
            Assert.True(route.GetNumberOfManeuvers() > 0);
            Assert.Equal(48.1, route.GetPoint(0).Position.Latitude, 4);
            // The route runs from A to B within 4 decimals of latitude.
            Assert.Equal(48.11, route.GetPoint(route.GetPointsCount() - 1).Position.Latitude, 4);
            AppBar("save");
            // Saving puts the active route instance into Tracks.
            Assert.Same(route, App.TrackingManager.Tracks[route.FileName]);
            App.TrackingManager.DeleteTrack(route, false);
        }

        [Fact]
        public void NavigationAlongARouteSpeaksTheTurnAndIsStopped()
        {
            var route = new Track { Name = "route" };
            route.AddPoint(new PointD(11.5, 48.1), 0);
            // The route goes about 334 m north and then turns right at point 1.
            route.AddPoint(new PointD(11.5, 48.103), 0).Maneuver = new Maneuver { TurnType = 2, Narrative = "Turn right" };
            route.AddPoint(new PointD(11.503, 48.103), 0);
            App.TrackingManager.SaveTrack(route);
            App.TrackingManager.CurrentTrack = route;
            host.Open("/Pages/PageTrackDetails2.xaml?DeleteTrackManagerPage=false");
            host.Execute("answer ok");
            AppBar("go");
            Assert.Same(route, App.TrackNavigation.ActiveTrack);
            int spoken = Windows.Phone.Speech.Synthesis.SpeechSynthesizer.Spoken.Count;
            for (int i = 0; i <= 6; i++)
            {
                // Fixes every 0.0005°, about 56 m, from the start up to the turn.
                host.Execute(string.Format(CultureInfo.InvariantCulture, "gps {0} 11.5 0", 48.1 + i * 0.0005));
            }
            var said = Windows.Phone.Speech.Synthesis.SpeechSynthesizer.Spoken.Skip(spoken).ToList();
            foreach (string distance in new[] { "100", "30", "10" })
                Assert.Contains(said, text => text.Contains(AppResources.String_Navi_Turn_2) && text.Split(' ').Contains(distance));
            // About 300 m east of the line, this fix is off the route and the last announcement
            // says so.
            host.Execute("gps 48.1015 11.504 0");
            Assert.Equal(AppResources.String_Navi_Offroad, Windows.Phone.Speech.Synthesis.SpeechSynthesizer.Spoken.Last());
            host.Open("/Pages/PageTrackDetails2.xaml?DeleteTrackManagerPage=false");
            AppBar("nogo");
            // Stopping navigation also hides the route on the map.
            Assert.Null(App.TrackNavigation.ActiveTrack);
            Assert.False(route.IsActive);
            host.Execute("answer ok");
            // Deleting is confirmed in advance and removes the route from Tracks.
            AppBar("delete");
            Assert.Null(App.TrackingManager.Tracks[route.FileName]);
        }
    }
}
