/*
 * A map info panel with six switchable pages: two pages of two info tiles each, a GPS coordinate
 * page, a navigation page, a target page and an empty page. mPages fixes the cycle order and
 * mEnabledPages says which pages the center button may stop on. Setting VisiblePage stores the
 * page and calls SetVisiblePage, which collapses every page and shows only the chosen one. The
 * four tiles are collected on Loaded and paired by index with mInfoPanelTypes; InitInfoPanels sets
 * captions, sizes and icons, and UpdateInfoPanels refreshes values. Before Loaded the tile list is
 * empty, so both loops do nothing. Taps are raised later through the dispatcher as ButtonPressed
 * with a button id.
 */
using MyTrax.Model.MapPresentation;
using MyTrax.Model.Track;
using MyTrax.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Windows.Input;

namespace MyTrax.Controls
{
    public partial class InfoNavigationPanel : UserControl
    {
        /// <summary>
        /// Current page. It holds the enum's default value until VisiblePage is first set, and only
        /// that setter calls SetVisiblePage, so until then the XAML's own visibilities stand.
        /// </summary>
        protected InfoNavigationPanelPage mPage;
        /// <summary>
        /// Read only when the empty page is shown, where it picks CircleBottomBlack instead of
        /// CircleTop.
        /// </summary>
        public bool IsBottomAligned { get; set; }

        /// <summary>
        /// Raised through Dispatcher.BeginInvoke, so handlers run after the tap handler has
        /// returned, not inside it.
        /// </summary>
        public event EventHandler<InfoNavigationPanelEventArgs> ButtonPressed;

        /// <summary>
        /// Cycle order for SwitchToNextPage. Each entry must also be a key in mEnabledPages, or the
        /// dictionary indexer there throws KeyNotFoundException.
        /// </summary>
        protected List<InfoNavigationPanelPage> mPages = new List<InfoNavigationPanelPage>();

        /// <summary>
        /// The navigation page starts disabled and the others enabled; callers change this through
        /// EnabledPages.
        /// </summary>
        protected Dictionary<InfoNavigationPanelPage, bool> mEnabledPages = new Dictionary<InfoNavigationPanelPage, bool>();

        /// <summary>
        /// Filled in UserControl_Loaded; entry i is shown with the type at mInfoPanelTypes[i].
        /// </summary>
        protected List<InfoPanel> mInfoPanels = new List<InfoPanel>();

        /// <summary>
        /// Four defaults, one per tile. The list needs at least as many entries as mInfoPanels, or
        /// the index loops in InitInfoPanels and UpdateInfoPanels throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected List<MapInfoType> mInfoPanelTypes = new List<MapInfoType>();

        /// <summary>
        /// ctor
        /// </summary>
        public InfoNavigationPanel()
        {
            InitializeComponent();

            // default setting
            this.mEnabledPages.Add(InfoNavigationPanelPage.InfoPanelPage1, true);
            this.mEnabledPages.Add(InfoNavigationPanelPage.InfoPanelPage2, true);
            this.mEnabledPages.Add(InfoNavigationPanelPage.GPSCoordinatePage, true);
            this.mEnabledPages.Add(InfoNavigationPanelPage.NavigationPage, false);
            this.mEnabledPages.Add(InfoNavigationPanelPage.TargetPage, true);
            this.mEnabledPages.Add(InfoNavigationPanelPage.EmptyPage, true);

            this.mPages.Add(InfoNavigationPanelPage.InfoPanelPage1);
            this.mPages.Add(InfoNavigationPanelPage.InfoPanelPage2);
            this.mPages.Add(InfoNavigationPanelPage.GPSCoordinatePage);
            this.mPages.Add(InfoNavigationPanelPage.NavigationPage);
            this.mPages.Add(InfoNavigationPanelPage.TargetPage);
            this.mPages.Add(InfoNavigationPanelPage.EmptyPage);

            // initial default panel types
            this.mInfoPanelTypes.Add(MapInfoType.Speed);
            this.mInfoPanelTypes.Add(MapInfoType.NavigationInstruction);
            this.mInfoPanelTypes.Add(MapInfoType.Pace);
            this.mInfoPanelTypes.Add(MapInfoType.GPSDirection);
        }


        /// <summary>
        /// Executes when the user control is initialized.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">Event data for the event.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Cleared first so a repeated Loaded event does not append the tiles twice and shift
            // the index pairing with mInfoPanelTypes.
            mInfoPanels.Clear();

            // This order matches type indexes 0 to 3 and the tap ids Info1 to Info4.
            mInfoPanels.Add(Panel1_Info1);
            mInfoPanels.Add(Panel1_Info2);
            mInfoPanels.Add(Panel2_Info1);
            mInfoPanels.Add(Panel2_Info2);

            foreach (InfoPanel p in mInfoPanels)
            {
                // Alpha 245 of 255 leaves the dark grey very slightly see-through; each tile gets
                // its own brush.
                p.Background = new SolidColorBrush(Color.FromArgb(245, 20, 20, 20));
            }

            CanvasCoord.Background = new SolidColorBrush(Color.FromArgb(245, 20, 20, 20)); ;
            CanvasNavigation.Background = new SolidColorBrush(Color.FromArgb(245, 20, 20, 20)); ;
            CanvasTarget.Background = new SolidColorBrush(Color.FromArgb(245, 20, 20, 20)); ;
        }

        /// <summary>
        /// Executes when the user control is unloaded.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">Event data for the event.</param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Property EnabledPages
        /// </summary>
        public Dictionary<InfoNavigationPanelPage, bool> EnabledPages
        {
            get
            {
                // Returns the live dictionary, so a change applies to the next SwitchToNextPage
                // but does not redraw the current page.
                return this.mEnabledPages;
            }
        }

        /// <summary>
        /// Property VisiblePage
        /// </summary>
        public InfoNavigationPanelPage VisiblePage
        {
            get
            {
                return this.mPage;
            }
            set
            {
                // Assigning the same page again still re-runs SetVisiblePage.
                this.mPage = value;
                this.SetVisiblePage();
            }
        }

        /// <summary>
        /// Switch to the next page according to mEnabledPages
        /// </summary>
        public void SwitchToNextPage()
        {
            // Example with the default order: from GPSCoordinatePage (index 2), i = 1 gives index
            // 3, NavigationPage, which is disabled, so i = 2 gives 4, TargetPage. From EmptyPage
            // (5), i = 1 gives 6, wrapped to 0. If mPage is not in the list, IndexOf returns -1
            // and the search starts at index 0.
            int cur = this.mPages.IndexOf(mPage);
            // i reaches Count, so the last candidate is the current page itself; if no page is
            // enabled, nothing changes.
            for (int i = 1; i <= this.mPages.Count; i++)
            {
                int next = (cur + i);
                if (next >= this.mPages.Count)
                {
                    next -= this.mPages.Count;
                }
                if (this.EnabledPages[this.mPages[next]])
                {
                    this.VisiblePage = this.mPages[next];
                    return;
                }
            }
        }

        /// <summary>
        /// set visibilty of the panels according to mPage
        /// </summary>
        protected void SetVisiblePage()
        {
            // Every page is collapsed first so that exactly one stays visible after the switch.
            Panel1.Visibility = Visibility.Collapsed;
            Panel2.Visibility = Visibility.Collapsed;
            GPSCoordinatePanel.Visibility = Visibility.Collapsed;
            NavigationPanel.Visibility = Visibility.Collapsed;
            TargetPanel.Visibility = Visibility.Collapsed;
            EmptyPanel.Visibility = Visibility.Collapsed;

            // CircleBottom is the indicator for every page except the empty one, which swaps it
            // below.
            CircleBottom.Visibility = Visibility.Visible;
            CircleBottomBlack.Visibility = Visibility.Collapsed;
            CircleTop.Visibility = Visibility.Collapsed;

            // A value matching no case leaves all six pages collapsed with only CircleBottom
            // shown.
            switch (this.mPage)
            {
                case InfoNavigationPanelPage.InfoPanelPage1:
                    Panel1.Visibility = Visibility.Visible;
                    break;
                case InfoNavigationPanelPage.InfoPanelPage2:
                    Panel2.Visibility = Visibility.Visible;
                    break;
                case InfoNavigationPanelPage.GPSCoordinatePage:
                    GPSCoordinatePanel.Visibility = Visibility.Visible;
                    break;
                case InfoNavigationPanelPage.NavigationPage:
                    NavigationPanel.Visibility = Visibility.Visible;
                    break;
                case InfoNavigationPanelPage.TargetPage:
                    TargetPanel.Visibility = Visibility.Visible;
                    break;
                case InfoNavigationPanelPage.EmptyPage:
                    EmptyPanel.Visibility = Visibility.Visible;
                    CircleBottom.Visibility = Visibility.Collapsed;

                    if (IsBottomAligned)
                    {
                        this.CircleBottomBlack.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.CircleTop.Visibility = Visibility.Visible;
                    }

                    break;
            }
        }

        /// <summary>
        /// Load from current MapView.TargetWayPoint
        /// </summary>
        public void InitTargetPage(MapView view)
        {
            // Without a target, only the NoTarget element is shown and the symbol, name and
            // subtitle are hidden.
            if (view.TargetWayPoint != null)
            {
                NoTarget.Visibility = Visibility.Collapsed;
                // The icon is loaded from the waypoint type's IconFile as a relative URI.
                TargetSymbol.Source = new BitmapImage(new Uri(view.TargetWayPoint.WayPointType.IconFile, UriKind.Relative));
                TargetName.Text = view.TargetWayPoint.Title;
                TargetSubTitle.Text = view.TargetWayPoint.SubTitle;
                TargetSymbol.Visibility = Visibility.Visible;
                TargetName.Visibility = Visibility.Visible;
                TargetSubTitle.Visibility = Visibility.Visible;
            }
            else
            {
                NoTarget.Visibility = Visibility.Visible;
                TargetSymbol.Visibility = Visibility.Collapsed;
                TargetName.Visibility = Visibility.Collapsed;
                TargetSubTitle.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property InfoPanels
        /// </summary>
        public List<InfoPanel> InfoPanels
        {
            get
            {
                return this.mInfoPanels;
            }
        }

        /// <summary>
        /// Property InfoPanelTypes
        /// </summary>
        public List<MapInfoType> InfoPanelTypes
        {
            get
            {
                return this.mInfoPanelTypes;
            }
        }

        /// <summary>
        /// initialize info pos according to mInfoPanelTypes
        /// </summary>
        public void InitInfoPanels(MapView view)
        {
            // Bounded by the tile count, so types beyond the fourth are ignored.
            for (int i = 0; i < this.mInfoPanels.Count; i++)
            {
                this.mInfoPanels[i].InfoTitle.Text = MapInfoPanel.GetInfoCaption(this.mInfoPanelTypes[i]);
                this.mInfoPanels[i].InfoUnit.Text = MapInfoPanel.GetUnitText(this.mInfoPanelTypes[i], view);
                // The base size 38 is multiplied by the type's scale; a scale of 1.3 gives 49.4.
                this.mInfoPanels[i].InfoContent.FontSize = 38 * MapInfoPanel.GetFontScale(this.mInfoPanelTypes[i]);
                // Top margin is 25 × (1.3 − scale) − 3: a scale of 1.0 gives 4.5, a scale of 1.3
                // gives −3, so larger text sits higher.
                this.mInfoPanels[i].InfoContent.Margin = new Thickness(0.0, 25*(1.3-MapInfoPanel.GetFontScale(this.mInfoPanelTypes[i])) - 3, 0.0, 0.0);
                this.mInfoPanels[i].InfoContent.Foreground = new SolidColorBrush(Colors.White);
                // Values stay blank until UpdateInfoPanels runs.
                this.mInfoPanels[i].InfoContent.Text = String.Empty;
                this.mInfoPanels[i].InfoIconUri = MapInfoPanel.GetIconUri(this.mInfoPanelTypes[i]);
            }
        }

        /// <summary>
        /// update mInfoPanels according to mInfoPanelTypes
        /// </summary>
        public void UpdateInfoPanels(MapView view)
        {
            for (int i = 0; i < this.mInfoPanels.Count; i++)
            {
                // The unit is refreshed on every update as well, because GetUnitText takes the
                // current view.
                this.mInfoPanels[i].InfoContent.Text = MapInfoPanel.UpdateInfoText(this.mInfoPanelTypes[i], view,false);
                this.mInfoPanels[i].InfoUnit.Text = MapInfoPanel.GetUnitText(this.mInfoPanelTypes[i], view);
                this.mInfoPanels[i].InfoIconRotation = MapInfoPanel.IconRotation(this.mInfoPanelTypes[i], view);
                this.mInfoPanels[i].InfoIconOpacity = MapInfoPanel.IconOpacity(this.mInfoPanelTypes[i], view);
            }

            // The coordinate text reads App.MapProjection.View, not the view parameter.
            CoordContent.Text = App.CoordFormat.GetConverted(App.MapProjection.View.ObserverPosition);
        }

        /// <summary>
        /// Update NavigationPanel
        /// </summary>
        public void UpdateNavigationInfo(TrackNavigationStatistics statistics)
        {
            // Null statistics switch the page to its no-action state and hide the arrow and the
            // distances.
            if (statistics == null)
            {
                NaviNoAction.Visibility = Visibility.Visible;
                NaviAction.Visibility = Visibility.Collapsed;
                NaviArrow.Visibility = Visibility.Collapsed;
                NaviDistanceTexts.Visibility = Visibility.Collapsed;
            }
            else
            {
                NaviNoAction.Visibility = Visibility.Collapsed;
                NaviAction.Visibility = Visibility.Visible;
                
                if (statistics.NextPointWithManeuver != null)
                {
                    NaviAction.Text = statistics.NextPointWithManeuver.Maneuver.Narrative;
                    // "{0:0}" rounds to a whole number and adds no unit.
                    DistanceInstruction.Text = String.Format("{0:0}", statistics.DistanceToNextManeuver);
                    // TurnType 0 to 7 becomes a 45-degree step: 2 gives 90, 7 gives 315; 8 or more
                    // gives 0.
                    ImageTurnTypeTransform.Rotation = statistics.NextPointWithManeuver.Maneuver.TurnType < 8 ? statistics.NextPointWithManeuver.Maneuver.TurnType * 45 : 0;
                    NaviArrow.Opacity = 1.0;
                }
                else
                {
                    // With no upcoming maneuver, a distance from the track above 100.0 shows the
                    // off-road text; otherwise the action text is blanked.
                    if (statistics.DistanceFromTrack > 100.0)
                    {
                        NaviAction.Text = AppResources.String_Track_Offroad;
                    }
                    else
                    {
                        NaviAction.Text = String.Empty;
                    }
                    
                    DistanceInstruction.Text = " 0";
                    ImageTurnTypeTransform.Rotation = 0;
                    // The arrow stays visible but is dimmed and points straight when no maneuver
                    // is ahead.
                    NaviArrow.Opacity = 0.4;
                }

                NaviArrow.Visibility = Visibility.Visible;
                // Both distances are formatted by CoordFormat.UnitText using the
                // English-measurements option.
                DistanceStart.Text = CoordFormat.UnitText(statistics.DistanceFromStart, App.MapOptions.MeasurementsEnglish, false);
                DistanceEnd.Text = CoordFormat.UnitText(statistics.DistanceToEnd, App.MapOptions.MeasurementsEnglish, false);
                NaviDistanceTexts.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handle event.
        /// </summary>
        private void Panel1_Info1_Tap(object sender, GestureEventArgs e)
        {
            // The null check runs inside the deferred call, so it sees the subscribers present
            // when the call runs.
            this.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new InfoNavigationPanelEventArgs(InfoNavigationPanelButton.Info1));
                }
            });
        }

        /// <summary>
        /// Handle event.
        /// </summary>
        private void Panel1_Info2_Tap(object sender, GestureEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new InfoNavigationPanelEventArgs(InfoNavigationPanelButton.Info2));
                }
            });
        }

        /// <summary>
        /// Handle event.
        /// </summary>
        private void Panel2_Info1_Tap(object sender, GestureEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    // The tiles on the second page report Info3 and Info4.
                    this.ButtonPressed(this, new InfoNavigationPanelEventArgs(InfoNavigationPanelButton.Info3));
                }
            });
        }

        /// <summary>
        /// Handle event.
        /// </summary>
        private void Panel2_Info2_Tap(object sender, GestureEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new InfoNavigationPanelEventArgs(InfoNavigationPanelButton.Info4));
                }
            });
        }

        /// <summary>
        /// Cycles to the next enabled page.
        /// </summary>
        private void CenterButton_Click(object sender, RoutedEventArgs e)
        {
            SwitchToNextPage();
        }

        /// <summary>
        /// Tapping the target name or its subtitle raises the same Target id.
        /// </summary>
        private void TargetName_Tap(object sender, GestureEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new InfoNavigationPanelEventArgs(InfoNavigationPanelButton.Target));
                }
            });
        }

        private void TargetSubTitle_Tap(object sender, GestureEventArgs e)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                if (this.ButtonPressed != null)
                {
                    this.ButtonPressed(this, new InfoNavigationPanelEventArgs(InfoNavigationPanelButton.Target));
                }
            });
        }
    }
}
