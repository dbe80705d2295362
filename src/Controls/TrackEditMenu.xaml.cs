/*
 * Shows a three-option track edit menu that fades in, then on a tap fades out and reports the
 * chosen item. A single 15 ms DispatcherTimer drives both animations by stepping opacity 0.1 per
 * tick. The fade flags and progress fields are the state shared between the tap handlers and the
 * tick handler. FadeIn shows the menu; MenuSelected is raised only after the fade-out finishes and
 * the control is collapsed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Device.Location;
using System.Windows.Threading;

namespace MyTrax.Controls
{
    public class TrackEditMenuEventArgs : EventArgs
    {
        public TrackEditMenuEventArgs(TrackEditMenuItem menu_item)
        {
            MenuItem = menu_item;
        }

        public TrackEditMenuItem MenuItem { get; protected set; }
    }

    public partial class TrackEditMenu : UserControl
    {
        /// <summary>
        /// Runs only while a fade is in progress; each fade stops it when it completes.
        /// </summary>
        protected DispatcherTimer mDrawTimer = new DispatcherTimer();
        protected bool mFadeIn = false;
        protected double mFadeInProgress = 0.0;
        protected bool mFadeOut = false;
        protected double mFadeOutProgress = 0.0;
        /// <summary>
        /// Item from the last tap, held until the fade-out ends so the deferred event can report
        /// it.
        /// </summary>
        protected TrackEditMenuItem mMenuItem;

        public event EventHandler<TrackEditMenuEventArgs> MenuSelected;

        public TrackEditMenu()
        {
            InitializeComponent();

            mDrawTimer.Interval = new TimeSpan(0, 0, 0, 0, 15);
            mDrawTimer.Tick += mDrawTimer_Tick;

            mDrawTimer.Stop();
        }

        public void FadeIn()
        {
            mFadeIn = true;
            mFadeInProgress = 0.0;

            // Clears the highlight a previous tap left on its panel.
            SPDuplicate.Background = new SolidColorBrush(Colors.White);
            SPReverse.Background = new SolidColorBrush(Colors.White);
            SPReduce.Background = new SolidColorBrush(Colors.White);

            SPDuplicate.Opacity = 1.0;
            SPReverse.Opacity = 1.0;
            SPReduce.Opacity = 1.0;

            mDrawTimer.Start();
        }

        protected void SendEventForIndex(TrackEditMenuItem item)
        {
            mFadeOutProgress = 1.0;
            mFadeOut = true;
            mMenuItem = item;
            mDrawTimer.Start();
        }

        private void mDrawTimer_Tick(object sender, EventArgs e)
        {
            if (mFadeIn == true)
            {
                if (mFadeInProgress < 1.0)
                {
                    // Each tick adds 0.1, so the fade takes about ten 15 ms ticks; the else branch
                    // then pins the value at exactly 1.0 and stops the timer.
                    mFadeInProgress += 0.1;
                    this.Opacity = mFadeInProgress;
                    this.Visibility = Visibility.Visible;
                }
                else
                {
                    mFadeInProgress = 1.0;
                    this.Opacity = mFadeInProgress;
                    this.Visibility = Visibility.Visible;
                    mFadeIn = false;
                    mDrawTimer.Stop();
                }
            }
            else if (mFadeOut == true)
            {
                if (mFadeOutProgress > 0.0)
                {
                    mFadeOutProgress -= 0.1;
                    // Repeated 0.1 subtraction can undershoot, so the value is clamped to keep
                    // opacity from going negative.
                    if (mFadeOutProgress < 0.0)
                    {
                        mFadeOutProgress = 0.0;
                    }
                    this.Opacity = mFadeOutProgress;
                }
                else
                {
                    // Reached on the tick after opacity hits 0, so the control is fully
                    // transparent before it is collapsed.
                    this.Visibility = Visibility.Collapsed;
                    mDrawTimer.Stop();
                    mFadeOut = false;

                    // Queuing the event on the dispatcher lets this tick finish and the timer
                    // state settle before listeners run.
                    Deployment.Current.Dispatcher.BeginInvoke(() =>
                    {
                        if (MenuSelected != null)
                        {
                            MenuSelected(this, new TrackEditMenuEventArgs(mMenuItem));
                        }
                    }
                    );
                }
            }
        }

        private void SPReverse_Tap(object sender, GestureEventArgs e)
        {
            // Marks the tapped panel with the theme chrome colour while the menu fades out.
            SPReverse.Background = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ChromeBrush));

            SendEventForIndex(TrackEditMenuItem.Reverse);
        }

        private void SPReduce_Tap(object sender, GestureEventArgs e)
        {
            SPReduce.Background = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ChromeBrush));

            SendEventForIndex(TrackEditMenuItem.Reduce);
        }

        private void SPDuplicate_Tap(object sender, GestureEventArgs e)
        {
            SPDuplicate.Background = new SolidColorBrush(Themes.GetColor(ThemeColorEnumeration.ChromeBrush));

            SendEventForIndex(TrackEditMenuItem.Duplicate);
        }

    }
}
