// The host's part of the phone (not the phone's API): starts the loopback services and points the app's HTTP at
// them, creates App, raises Launching, opens the start page of WMAppManifest.xml, pumps the UI thread and plays
// the user's and the devices' part, one command at a time, and tells what each command brought up beside the page.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.Linq;
using Coding4Fun.Phone.Controls;
using Microsoft.Devices;
using Microsoft.Devices.Sensors;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyTrax.Services;
using Windows.Devices.Geolocation;
using Windows.Phone.Speech.Synthesis;
using Windows.Phone.Storage.SharedAccess;

namespace MyTrax.Host
{
    public class PhoneHost
    {
        public ServicesHost Services { get; private set; }
        public App App { get; private set; }
        public PhoneApplicationFrame Frame => App.RootFrame;
        public PhoneApplicationPage Page => Frame.Content as PhoneApplicationPage;
        // How many message boxes, spoken texts, vibrations, tasks and exceptions of the app's handlers were told already.
        int messages, spoken, vibrations, tasks, exceptions;
        readonly List<string> unhandled = new List<string>();
        InputPrompt prompted;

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
            // The SD card and the Dropbox and SkyDrive accounts are folders of the data folder (XDG_DATA_HOME or
            // ~/.local/share), each there while its folder is.
            string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Microsoft.Phone.Storage.ExternalStorage.CardFolder = Path.Combine(data, "SDCard");
            DropNet.DropNetClient.Folder = Path.Combine(data, "Dropbox");
            Microsoft.Live.LiveConnectClient.Folder = Path.Combine(data, "SkyDrive");
            var host = new PhoneHost { Services = ServicesHost.Start(0) };
            host.Services.UseAsDefaultProxy();
            host.App = new App();
            host.App.UnhandledException += (sender, e) => host.unhandled.Add(e.ExceptionObject.Message);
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
            return HostScreen.Find(Page, name) ?? throw new ArgumentException("no element named " + name);
        }

        /// <summary>Runs one command (README: Start) and returns what it shows, then what it brought up beside the page.</summary>
        public string Execute(string line)
        {
            string shown = Do(line);
            return shown + Told(MessageBox.Shown, ref messages, m => "message: " + m)
                + Told(SpeechSynthesizer.Spoken, ref spoken, t => "spoken: " + t)
                + Told(VibrateController.Default.Started, ref vibrations, d => $"vibration: {d.TotalSeconds} s")
                + Told(unhandled, ref exceptions, m => "unhandled exception: " + m)
                + Told(PhoneTask.Shown, ref tasks, t => "task: " + t.GetType().Name + string.Concat(t.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                    .Where(p => p.GetValue(t) != null).Select(p => $" {p.Name}=\"{p.GetValue(t)}\"")))
                + (InputPrompt.Showing != prompted && (prompted = InputPrompt.Showing) != null ? $"prompt: {prompted.Title}\n" : "");
        }

        // The entries of the list not told yet, one a line (all of them when the list was cleared since).
        static string Told<T>(List<T> list, ref int told, Func<T, string> show)
        {
            string text = string.Concat(list.Skip(told <= list.Count ? told : 0).Select(x => show(x) + "\n"));
            told = list.Count;
            return text;
        }

        // A finger on the element at the point: down, up and the gesture (a hold comes before the finger lifts). On a map
        // it meets the topmost marker under it first, and each event goes from the marker on to the map.
        static void Touch(UIElement element, Point at, string gesture)
        {
            var touched = new List<UIElement>();
            if (element is Microsoft.Phone.Maps.Controls.Map map)
                touched.AddRange(map.Layers.SelectMany(layer => layer).Reverse().Where(o => o.Content is UIElement && o.GeoCoordinate != null)
                    .Where(o => Math.Abs(map.ConvertGeoCoordinateToViewportPoint(o.GeoCoordinate).X - at.X) < 20
                        && Math.Abs(map.ConvertGeoCoordinateToViewportPoint(o.GeoCoordinate).Y - at.Y) < 20).Select(o => (UIElement)o.Content).Take(1));
            touched.Add(element);
            Raise(touched, "MouseLeftButtonDown", at);
            if (gesture == "Hold")
                Raise(touched, gesture, at);
            Raise(touched, "MouseLeftButtonUp", at);
            if (gesture != "Hold")
                Raise(touched, gesture, at);
        }

        static void Raise(List<UIElement> touched, string name, Point at)
        {
            foreach (UIElement target in touched)
                target.RaiseEvent(name, name.StartsWith("Mouse") ? new MouseButtonEventArgs { Position = at } : new System.Windows.Input.GestureEventArgs { Position = at });
        }

        ApplicationBar Bar() => Page.ApplicationBar is ApplicationBar bar && bar.IsVisible ? bar : throw new InvalidOperationException("no app bar is shown");

        string Do(string line)
        {
            string[] part = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (part.Length == 0)
            {
                return "";
            }
            CultureInfo c = CultureInfo.InvariantCulture;
            // A name (or text) then maybe a point or two: "tap HereMap 240 300", "tap rate and review".
            Match named = Regex.Match(line.Trim(), @"^\S+ (.+?)(?: (-?[\d.]+) (-?[\d.]+))?(?: (-?[\d.]+) (-?[\d.]+))?$");
            Point at = named.Groups[2].Success ? new Point(double.Parse(named.Groups[2].Value, c), double.Parse(named.Groups[3].Value, c)) : new Point();
            object target = new[] { "type", "key", "select", "submit" }.Contains(part[0]) ? Find(part[1])
                : new[] { "tap", "doubletap", "hold", "drag", "check" }.Contains(part[0]) ? Find(named.Groups[1].Value) : null;
            // A finger reaches only what the page shows: not what is collapsed or taken out of the page.
            if (target is FrameworkElement hidden && !HostScreen.IsShown(hidden, Page))
                throw new InvalidOperationException(part[1] + " is not shown");
            // What the user does goes to the UI thread as the phone's input does: what the app's handlers throw goes to
            // Application.UnhandledException.
            Action input = null;
            switch (part[0])
            {
                case "screen":
                    return $"page {Page.GetType().Name}\n" + HostScreen.Describe(Page);
                case "tap":
                    input = () =>
                    {
                        if (target is ButtonBase button)
                            button.PerformClick();
                        else
                            Touch((UIElement)target, at, "Tap");
                    };
                    break;
                case "doubletap":
                    input = () =>
                    {
                        Touch((UIElement)target, at, "Tap");
                        Touch((UIElement)target, at, "DoubleTap");
                    };
                    break;
                case "hold":
                    input = () => Touch((UIElement)target, at, "Hold");
                    break;
                case "drag":
                    var element = (UIElement)target;
                    var to = new Point(double.Parse(named.Groups[4].Value, c), double.Parse(named.Groups[5].Value, c));
                    input = () =>
                    {
                        element.RaiseEvent("MouseLeftButtonDown", new MouseButtonEventArgs { Position = at });
                        element.RaiseEvent("ManipulationStarted", new ManipulationStartedEventArgs());
                        element.RaiseEvent("MouseMove", new MouseEventArgs { Position = to });
                        element.RaiseEvent("ManipulationDelta", new ManipulationDeltaEventArgs { DeltaManipulation = { Translation = new Point(to.X - at.X, to.Y - at.Y) } });
                        element.RaiseEvent("MouseLeftButtonUp", new MouseButtonEventArgs { Position = to });
                        element.RaiseEvent("ManipulationCompleted", new ManipulationCompletedEventArgs());
                    };
                    break;
                case "type":
                    // Typed over what the box holds, a key at a time.
                    var box = (TextBox)target;
                    input = () =>
                    {
                        box.Text = "";
                        foreach (char key in part.Length > 2 ? part[2] : "")
                        {
                            box.Text += key;
                            box.RaiseEvent("KeyUp", new KeyEventArgs { Key = Key.Unknown });
                        }
                    };
                    break;
                case "key":
                    var pressed = Enum.Parse<Key>(part[2], true);
                    input = () => ((UIElement)target).RaiseEvent("KeyUp", new KeyEventArgs { Key = pressed });
                    break;
                case "select":
                    // The finger lifts from the list (or picker), then the item is selected.
                    int index = int.Parse(part[2], c);
                    input = () =>
                    {
                        ((UIElement)target).RaiseEvent("ManipulationCompleted", new ManipulationCompletedEventArgs());
                        ((Selector)target).SelectedIndex = index;
                    };
                    break;
                case "check":
                    var toggle = (ToggleButton)target;
                    input = () =>
                    {
                        toggle.RaiseEvent("ManipulationCompleted", new ManipulationCompletedEventArgs());
                        toggle.IsChecked = toggle.IsChecked != true;
                    };
                    break;
                case "prompt":
                    InputPrompt prompt = InputPrompt.Showing ?? throw new InvalidOperationException("no prompt is shown");
                    string answer = line.Trim().Length > 6 ? line.Trim().Substring(7) : "";
                    input = () => prompt.Answer(answer == "cancel" ? null : answer, answer == "cancel" ? PopUpResult.Cancelled : PopUpResult.Ok);
                    break;
                case "submit":
                    // The form of the page the browser shows, filled with the fields given, sent as its GET.
                    var browser = (WebBrowser)target;
                    string form = Regex.Match(new HttpClient().GetStringAsync(browser.Source).Result, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value;
                    browser.Navigate(new Uri(new Uri(browser.Source, form), "?" + string.Join("&", line.Trim().Split(' ').Skip(2)
                        .Select(f => f.Split('=', 2)).Select(f => f[0] + "=" + Uri.EscapeDataString(f[1])))));
                    Run(1);
                    break;
                case "appbar":
                    input = Bar().Buttons[int.Parse(part[1], c)].PerformClick;
                    break;
                case "menu":
                    input = Bar().MenuItems[int.Parse(part[1], c)].PerformClick;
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
                        // What the fix does not carry is null, as on the phone.
                        Altitude = fix.Length > 3 ? double.Parse(fix[3], c) : null,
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
            if (input != null)
                Deployment.Current.Dispatcher.BeginInvoke(input);
            Run(0.3);
            return "";
        }
    }
}
