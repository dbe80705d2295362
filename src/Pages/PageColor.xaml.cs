/*
 * Lets the user pick a color with a slider or six preset swatches and hands the choice back
 * through App.PageColor_Color. Loaded seeds the preview, the slider and InitialColor from the
 * Color query value. Every pick writes the shared value at once; OK navigates back keeping it, and
 * the hardware Back key restores InitialColor instead.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageColor : PhoneApplicationPage
    {
        /// <summary>
        /// Stays the default Color struct value when the page opens without a Color query value,
        /// and Back then writes that value.
        /// </summary>
        private System.Windows.Media.Color InitialColor = new System.Windows.Media.Color();

        public PageColor()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.NavigationContext.QueryString.ContainsKey("Color"))
            {
                string cs = this.NavigationContext.QueryString["Color"];
                System.Windows.Media.Color clr = ColorBrushConverter.Parse(cs);
                SetColor(clr);
                this.colorSlider.Color = clr;
                InitialColor = clr;
            }
        }

        private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Undoes any picks, since SetColor has already stored each of them in the shared
            // value.
            App.PageColor_Color = InitialColor;
        }

        private void colorSlider_ColorChanged(object sender, System.Windows.Media.Color color)
        {
            SetColor(color);
        }

        /// <summary>
        /// Swatch taps update the preview and the shared value but leave the slider where it was.
        /// </summary>
        private void Box1_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SetColor(System.Windows.Media.Colors.Red);
        }

        private void Box2_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SetColor(System.Windows.Media.Colors.Blue);
        }

        private void Box3_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SetColor(System.Windows.Media.Colors.Green);
        }

        private void Box4_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SetColor(System.Windows.Media.Colors.Yellow);
        }

        private void Box5_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            SetColor(System.Windows.Media.Colors.Purple);
        }

        private void Box6_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // An opaque color with red 0x44, green 0xaa and blue 0xff.
            SetColor(System.Windows.Media.Color.FromArgb((byte)255, (byte)0x44, (byte)0xaa, (byte)0xff));
        }

        private void SetColor(System.Windows.Media.Color clr)
        {
            // The preview and the shared value always change together.
            this.ColorBox.Fill = new SolidColorBrush(clr);
            App.PageColor_Color = clr;
        }

        private void appbar_ok_Click(object sender, EventArgs e)
        {
            // The shared value already holds the last pick, so nothing else needs saving.
            NavigationService.GoBack();
        }
    }
}
