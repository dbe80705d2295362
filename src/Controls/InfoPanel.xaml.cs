/*
 * A tile showing a title, a value, a unit and an optional icon over a canvas background. Title,
 * ContentText and Unit keep the string in a field and copy it to their TextBlock only when it is
 * not null, so after a null the getter returns null while the old text stays on screen. The icon
 * properties are write-only and go straight to the image and its transform. InfoNavigationPanel
 * writes InfoTitle, InfoContent and InfoUnit directly, and then these fields no longer match what
 * is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MyTrax.Controls
{
    public partial class InfoPanel : UserControl
    {
        /// <summary>
        /// Start empty; the getters return the last value set, null included.
        /// </summary>
        protected string mTitle = string.Empty;
        protected string mValue = string.Empty;
        protected string mUnit = string.Empty;

        /// <summary>
        /// ctor
        /// </summary>
        public InfoPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Executes when the user control is initialized.
        /// </summary>
        /// <param name="sender">The source object.</param>
        /// <param name="e">Event data for the event.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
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
        /// Declared without override, so it hides UserControl.Background: set through an InfoPanel
        /// reference it colors CanvasInfo, but set through a Control reference it sets the
        /// control's own background.
        /// </summary>
        public Brush Background
        {
            get
            {
                return this.CanvasInfo.Background;
            }
            set
            {
                this.CanvasInfo.Background = value;
            }
        }

        /// <summary>
        /// Property Title
        /// </summary>
        public string Title
        {
            get
            {
                return this.mTitle;
            }
            set
            {
                this.mTitle = value;
                // A null is stored but leaves the displayed title as it was.
                if (this.mTitle != null)
                {
                    this.InfoTitle.Text = this.mTitle;
                }
            }
        }

        /// <summary>
        /// Property ContentText
        /// </summary>
        public string ContentText
        {
            get
            {
                return this.mValue;
            }
            set
            {
                this.mValue = value;
                if (this.mValue != null)
                {
                    this.InfoContent.Text = this.mValue;
                }
            }
        }

        /// <summary>
        /// Property Unit
        /// </summary>
        public string Unit
        {
            get
            {
                return this.mUnit;
            }
            set
            {
                this.mUnit = value;
                if (mUnit != null)
                {
                    this.InfoUnit.Text = this.mUnit;
                }
            }
        }

        /// <summary>
        /// Property OptionSignVisible
        /// </summary>
        public bool OptionSignVisible
        {
            get
            {
                // Read back from the element's Visibility rather than from a field.
                return this.OptionSign.Visibility == Visibility.Visible ? true : false;
            }
            set
            {
                this.OptionSign.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Property InfoIconUri
        /// </summary>
        public String InfoIconUri
        {
            set
            {
                // Null or empty hides the icon and keeps the previous Source.
                if (value == null || value.ToString().Length == 0)
                {
                    this.InfoIcon.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // The string is read as a relative URI.
                    this.InfoIcon.Source = new BitmapImage(new Uri(value, UriKind.Relative));
                    this.InfoIcon.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Property InfoIconRotation
        /// </summary>
        public Double InfoIconRotation
        {
            set
            {
                this.InfoIconTransform.Rotation = value;
            }
        }

        /// <summary>
        /// Property InfoIconOpacity
        /// </summary>
        public Double InfoIconOpacity
        {
            set
            {
                this.InfoIcon.Opacity = value;
            }
        }
    }
}
