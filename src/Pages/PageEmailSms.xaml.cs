/*
 * Shares the observer's current map position by email or SMS. Each handler uses App.CoordFormat
 * for the readable coordinates and puts the raw latitude and longitude into an OpenStreetMap link.
 * It then opens the matching compose task with no recipient, leaving the user to choose one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.Globalization;

namespace MyTrax.Pages
{
    public partial class PageEmailSms : PhoneApplicationPage
    {
        public PageEmailSms()
        {
            InitializeComponent();
        }

        private void AsEmail_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The en-US culture keeps a decimal point in the link's mlat and mlon, so 12.5 never
            // becomes "12,5" on phones whose culture uses a decimal comma.
            CultureInfo culture = new CultureInfo("en-US");
            Microsoft.Phone.Tasks.EmailComposeTask emailcomposer = new Microsoft.Phone.Tasks.EmailComposeTask();
            emailcomposer.To = "";
            emailcomposer.Subject = "My position sent by belteto";
                string body = string.Format("Hi, this is my current position: {0}, {1}\r\n\r\nClick the link for a map: http://www.openstreetmap.org/?mlat={2}&mlon={3}&zoom=18",
                    App.CoordFormat.GetLatitude(App.MapProjection.View.ObserverPosition), App.CoordFormat.GetLongitude(App.MapProjection.View.ObserverPosition),
                    App.MapProjection.View.ObserverPosition.Latitude.ToString(culture),
                    App.MapProjection.View.ObserverPosition.Longitude.ToString(culture));
              emailcomposer.Body = body; 
              emailcomposer.Show();
        }

        private void AsSms_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            CultureInfo culture = new CultureInfo("en-US");
            Microsoft.Phone.Tasks.SmsComposeTask smsComposer = new Microsoft.Phone.Tasks.SmsComposeTask();
            smsComposer.To = "";
            // The SMS variant puts the same readable coordinates and link on one line and has no
            // subject.
            string body = string.Format("Hi, this is my current position: {0}, {1}. Click on map: http://www.openstreetmap.org/?mlat={2}&mlon={3}&zoom=18",
                App.CoordFormat.GetLatitude(App.MapProjection.View.ObserverPosition), App.CoordFormat.GetLongitude(App.MapProjection.View.ObserverPosition),
                App.MapProjection.View.ObserverPosition.Latitude.ToString(culture),
                App.MapProjection.View.ObserverPosition.Longitude.ToString(culture));
            smsComposer.Body = body;
            smsComposer.Show();
        }
    }
}
