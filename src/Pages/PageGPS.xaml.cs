/*
 * Shows live GPS status and lets the user switch the location service and the compass on or off.
 * While the page is loaded, App's GPS events only raise two flags, and a half-second timer polls
 * them and redraws the readouts through ShowStatus, so a burst of events costs one redraw per
 * tick. The checkboxes are applied only on the back key, where ApplyChanges starts or stops the
 * geolocator and compass to match and saves the options. Loaded attaches and Unloaded detaches
 * both the timer handler and the App events, so the two must stay paired.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Device.Location;
using System.Windows.Threading;
using Microsoft.Phone.Shell;


namespace MyTrax.Pages
{
	public partial class PageGPS : PhoneApplicationPage
	{
		/// <summary>
		/// A DispatcherTimer runs on the UI thread, so its Tick handler can write to the text
		/// blocks directly.
		/// </summary>
		protected DispatcherTimer mUpdateTimer = new DispatcherTimer();
		/// <summary>
		/// Set by App_GPSPositionChanged and cleared by the tick handler; with mGPSStatusChanged it
		/// marks that a redraw is pending.
		/// </summary>
		protected bool mGPSPositionChanged;
		protected bool mGPSStatusChanged;

		public PageGPS()
		{
			InitializeComponent();
			
			// 500 ms, so the readouts lag an event by at most about half a second.
			mUpdateTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
		}

		// ---------------------------------------------------------------------
		// Event management
		// ---------------------------------------------------------------------
		#region event
		private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			// Attaching here and detaching in Unloaded keeps one handler attached even if the page
			// loads more than once.
			mUpdateTimer.Tick += mUpdateTimer_Tick;
			mUpdateTimer.Start();

			// Listen to events
			App.GPSPositionChanged += App_GPSPositionChanged;
			App.GPSStatusChanged += App_GPSStatusChanged;

			// Puts placeholders in first; if ShowStatus throws before reaching a field, that field
			// keeps its placeholder.
			InitFields();

			chkGPSEnable.IsChecked = App.MapOptions.GPSLocationServiceUse;

			// Without a compass the box is disabled but still shows the stored option.
			chkCompassEnable.IsEnabled = Microsoft.Devices.Sensors.Compass.IsSupported;
			chkCompassEnable.IsChecked = App.MapOptions.CompassEnabled;

			// POSITION UPDATE
			ShowStatus();
		}

		private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
		{
			mUpdateTimer.Tick -= mUpdateTimer_Tick;
			mUpdateTimer.Stop();

			// Unlisten to events
			App.GPSPositionChanged -= App_GPSPositionChanged;
			App.GPSStatusChanged -= App_GPSStatusChanged;
		}
		#endregion

		// ---------------------------------------------------------------------
		// User interface events methods
		// ---------------------------------------------------------------------
		#region user interface
		private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The only place the checkbox choices are applied; leaving the page any other way does
			// not apply them.
			ApplyChanges();
		}

		private void ApplyChanges()
		{
			// Acts only when the box differs from the stored option, so an unchanged box does not
			// restart the geolocator.
			if (App.MapOptions.GPSLocationServiceUse != chkGPSEnable.IsChecked.Value)
			{
				if (!chkGPSEnable.IsChecked.Value)
				{
					(App.Current as App).StopGeolocator();

					App.MapOptions.GPSLocationServiceUse = false;
				}
				else
				{
					App.MapOptions.GPSLocationServiceUse = true;
					(App.Current as App).InitGeolocator();
				}

				// Resets the readouts after a switch; the next tick that follows a GPS event fills
				// them again.
				InitFields();
			}

			if (App.MapOptions.CompassEnabled != chkCompassEnable.IsChecked.Value)
			{
				App.MapOptions.CompassEnabled = chkCompassEnable.IsChecked.Value;

				if (App.MapOptions.CompassEnabled)
				{
					(App.Current as App).InitCompass();
				}
				else
				{
					(App.Current as App).DisableCompass();
				}
			}

			// Saved on every back key press, even when nothing changed.
			App.MapOptions.Save();
		}

		private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}
		#endregion

		// ---------------------------------------------------------------------
		// Private methods
		// ---------------------------------------------------------------------
		#region private method
		private void mUpdateTimer_Tick(object sender, EventArgs e)
		{
			// Both flags are cleared before redrawing, so an event that arrives during ShowStatus
			// sets a flag again and causes another redraw on the next tick.
			if ((mGPSStatusChanged) || (mGPSPositionChanged))
			{
				mGPSStatusChanged = false;
				mGPSPositionChanged = false;

				ShowStatus();
			}
		}

		void App_GPSStatusChanged(object sender, EventArgs e)
		{
			mGPSStatusChanged = true;
		}

		void App_GPSPositionChanged(object sender, EventArgs e)
		{
			mGPSPositionChanged = true;
		}

		private void ShowStatus()
		{
			// Any exception, such as a converted position with no comma, which makes index 1 out
			// of range, is swallowed and leaves the remaining fields as they were.
			try
			{
				// USER INTERFACE
				txtStateInternal.Text = App.Geolocator.LocationStatus.ToString();

				// Both accuracies go through CoordFormat.UnitText, with MeasurementsEnglish
				// choosing the unit system.
				txtAccuracy.Text = String.Format("{0}", CoordFormat.UnitText(App.MapProjection.View.GPSAccuracy, App.MapOptions.MeasurementsEnglish, false));
				txtAccuracyVert.Text = String.Format("{0}", CoordFormat.UnitText(App.MapProjection.View.GPSAccuracyVertical, App.MapOptions.MeasurementsEnglish, false));

				// Dilution values with two decimals, e.g. 1.234 shows as "1.23".
				txtVDOP.Text = String.Format("{0:0.00}", App.MapProjection.View.GPSVDOP);
				txtHDOP.Text = String.Format("{0:0.00}", App.MapProjection.View.GPSHDOP);
				txtPDOP.Text = String.Format("{0:0.00}", App.MapProjection.View.GPSPDOP);

				// The converted position is a comma-separated pair; for UTM the parts are swapped,
				// so "A, B" gives txtLat "B" and txtLon "A", otherwise "A" and "B", with leading
				// spaces trimmed.
				string l = App.CoordFormat.GetConverted(App.MapProjection.View.ObserverPosition);
				txtLat.Text = l.Split(new char[] { ',' })[(int)(App.MapOptions.CoordinatesFormat == CoordFormatType.UTM ? 1 : 0)].TrimStart(new char[] { ' ' });
				txtLon.Text = l.Split(new char[] { ',' })[(int)(App.MapOptions.CoordinatesFormat == CoordFormatType.UTM ? 0 : 1)].TrimStart(new char[] { ' ' });

				// The labels follow the same format test so that the swapped parts are named
				// correctly.
				if (App.MapOptions.CoordinatesFormat == CoordFormatType.UTM)
				{
					lblLat.Text = AppResources.String_Northing;
					lblLon.Text = AppResources.String_Zone_Easting;
				}
				else
				{
					lblLat.Text = AppResources.String_Latitude;
					lblLon.Text = AppResources.String_Longitude;
				}

			}
			catch
			{
			}
		}

		private void InitFields()
		{
			// Shows the "off" text until ShowStatus overwrites it with the geolocator status.
			txtStateInternal.Text = AppResources.String_Off;
			txtAccuracy.Text = "---";
			txtAccuracyVert.Text = "---";
			txtVDOP.Text = "---";
			txtHDOP.Text = "---";
			txtPDOP.Text = "---";
		}
		#endregion
	}
}
