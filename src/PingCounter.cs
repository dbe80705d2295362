/*
 * Declares a public class PingCounter in the MyTrax namespace with no members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Microsoft.Phone.Shell;
using System.ServiceModel;

namespace MyTrax
{
    public class PingCounter
    {
    }
}
