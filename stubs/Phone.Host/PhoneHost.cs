// The host's part of the phone (not the phone's API): starts the loopback services and points the app's HTTP at
// them, creates App, raises Launching, opens the start page of WMAppManifest.xml, pumps the UI thread and plays
// the user's and the devices' part, one command at a time.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.Services;
using Windows.Devices.Geolocation;
using Windows.Phone.Storage.SharedAccess;

namespace MyTrax.Host
{
    public class PhoneHost
    {
        public ServicesHost Services { get; private set; }
        public App App { get; private set; }
        public PhoneApplicationFrame Frame => App.RootFrame;
        public PhoneApplicationPage Page => Frame.Content as PhoneApplicationPage;

        /// <summary>
        /// With a data folder, the isolated store lives there (set before the store is first used in the process).
        /// </summary>
        public static PhoneHost Start(string dataFolder = null)
        {
            if (dataFolder != null)
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
            }
            // A phone always runs in a region culture; a Linux shell may have none (C locale).
            if (CultureInfo.CurrentCulture.Name.Length == 0)
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-US");
            // The SD card is the folder SDCard in the data folder (XDG_DATA_HOME or ~/.local/share); it is in while the folder is there.
            Microsoft.Phone.Storage.ExternalStorage.CardFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SDCard");
            var host = new PhoneHost { Services = ServicesHost.Start(0) };
            host.Services.UseAsDefaultProxy();
            host.App = new App();
            PhoneApplicationService.Current.RaiseLaunching();
            string page = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "WMAppManifest.xml"))
                .Descendants("DefaultTask").First().Attribute("NavigationPage").Value;
            host.Frame.Navigate(new Uri("/" + page, UriKind.Relative));
            host.Run(0.5);
            return host;
        }

        /// <summary>Keeps the UI thread running for the given time.</summary>
        public void Run(double seconds)
        {
            Deployment.Current.Dispatcher.Run(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>Opens a page of the app (its path and query) as a Navigate of the app's own code would.</summary>
        public PhoneApplicationPage Open(string uri)
        {
            Frame.Navigate(new Uri(uri, UriKind.Relative));
            Run(0.5);
            return Page;
        }

        public object Find(string name)
        {
            return Page.FindName(name) ?? throw new ArgumentException("no element named " + name);
        }

        /// <summary>Runs one command (README: Start) and returns what it shows.</summary>
        public string Execute(string line)
        {
            string[] part = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (part.Length == 0)
            {
                return "";
            }
            CultureInfo c = CultureInfo.InvariantCulture;
            switch (part[0])
            {
                case "screen":
                    return $"page {Page.GetType().Name}\n" + HostScreen.Describe(Page);
                case "tap":
                    if (Find(part[1]) is ButtonBase button)
                        button.PerformClick();
                    else
                        ((UIElement)Find(part[1])).RaiseEvent("Tap", new System.Windows.Input.GestureEventArgs());
                    break;
                case "hold":
                    ((UIElement)Find(part[1])).RaiseEvent("Hold", new System.Windows.Input.GestureEventArgs());
                    break;
                case "type":
                    ((TextBox)Find(part[1])).Text = part.Length > 2 ? part[2] : "";
                    break;
                case "select":
                    ((Selector)Find(part[1])).SelectedIndex = int.Parse(part[2], c);
                    break;
                case "check":
                    var toggle = (ToggleButton)Find(part[1]);
                    toggle.IsChecked = toggle.IsChecked != true;
                    break;
                case "appbar":
                    ((ApplicationBar)Page.ApplicationBar).Buttons[int.Parse(part[1], c)].PerformClick();
                    break;
                case "menu":
                    ((ApplicationBar)Page.ApplicationBar).MenuItems[int.Parse(part[1], c)].PerformClick();
                    break;
                case "back":
                    if (!Frame.PressBack())
                    {
                        PhoneApplicationService.Current.RaiseClosing();
                        return "closed";
                    }
                    break;
                case "gps":
                    string[] fix = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Geolocator.Report(new Geocoordinate
                    {
                        Latitude = double.Parse(fix[1], c),
                        Longitude = double.Parse(fix[2], c),
                        Altitude = fix.Length > 3 ? double.Parse(fix[3], c) : double.NaN,
                        AltitudeAccuracy = double.NaN,
                        Speed = double.NaN,
                        Accuracy = 5,
                        Timestamp = DateTimeOffset.Now
                    });
                    break;
                case "compass":
                    Compass.Report(double.Parse(part[1], c), part.Length > 2 ? double.Parse(part[2], c) : 5);
                    break;
                case "calibrate":
                    Compass.NeedsCalibration();
                    break;
                case "answer":
                    MessageBox.Answers.Enqueue(part[1] == "cancel" ? MessageBoxResult.Cancel : MessageBoxResult.OK);
                    break;
                case "open":
                    string token = SharedStorageAccessManager.AddFile(Path.GetFullPath(line.Trim().Substring(5)));
                    Frame.Navigate(new Uri("/FileTypeAssociation?fileToken=" + token, UriKind.Relative));
                    break;
                case "deactivate":
                    PhoneApplicationService.Current.RaiseDeactivated();
                    break;
                case "activate":
                    PhoneApplicationService.Current.RaiseActivated(true);
                    break;
                case "wait":
                    Run(double.Parse(part[1], c));
                    return "";
                case "quit":
                    PhoneApplicationService.Current.RaiseClosing();
                    // Off the UI thread: the server's shutdown must not wait on the UI thread's queue.
                    System.Threading.Tasks.Task.Run(Services.Stop).Wait();
                    return "quit";
                default:
                    return "unknown command: " + part[0];
            }
            Run(0.3);
            return "";
        }
    }
}
