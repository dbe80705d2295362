/*
 * Binds the attribute list of the current detail waypoint, which must be a GeocacheWayPoint or the
 * cast throws.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using MyTrax.Model.WayPoint;

namespace MyTrax.Pages
{
    public partial class PageGCAttributes : PhoneApplicationPage
    {
        public PageGCAttributes()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            AttributesListBox.DataContext = ((GeocacheWayPoint)App.CurrentWaypointForDetail).Attributes;
        }
    }
}
