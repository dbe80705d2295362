/*
 * A user control whose image element can be pointed at an avatar picture by its absolute path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace MyTrax
{
    public partial class LiveTileTemplate : UserControl
    {
       public LiveTileTemplate()
       {
           InitializeComponent();
       }

       public void UseAvatarBitmap(string path)
       {
           // A relative or malformed path makes the Uri constructor throw UriFormatException.
           this._bitmap.Source = new BitmapImage(new Uri(path, UriKind.Absolute));
       }
    }
}
