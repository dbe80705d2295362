using System.Device.Location;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using MyTrax.Model;
using System.Windows.Resources;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Xna.Framework.Media;
using MyTrax.Controls;
using Microsoft.Phone.Shell;
using System.Runtime.Serialization.Json;
using MyTrax.Helper;

using Windows.System;
using Windows.System.UserProfile;
using System.Windows.Threading;
using MyTrax.Classes.Information;
using MyTrax.Helper.Map;
using MyTrax.Berechnung;
using MyTrax.Model.ToDeleteOrToEdit;
using MyTrax.Classes.LiveboardAPI;
#pragma warning disable 1591

namespace MyTrax.Pages
{
    public partial class PageMap : PhoneApplicationPage
    {
    }
}
#pragma warning restore 1591
