/*
 * Shows one stored offline help entry: on page load it looks up the entry whose ID arrives in the
 * "Helper" query parameter and leaves the page if none matches. It then reads the entry's image
 * from isolated storage under its tree folder and shows the entry's title and text. Image decoding
 * errors are swallowed, so the text still appears when the picture cannot be shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;

namespace MyTrax.Pages
{
    public partial class PageHelperOffline : PhoneApplicationPage
    {

        #region Variablen

        protected Model.Helper mHelper;
        protected System.Windows.Media.Imaging.WriteableBitmap Bitmap { get; set; }

        #endregion

        #region Event Handler
        public PageHelperOffline()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods

        private void PhoneApplicationPage_Loaded_1(object sender, RoutedEventArgs e)
        {
            if (NavigationContext.QueryString.ContainsKey("Helper"))
            {
                // The ID is the one PageHelpers puts into the navigation URI when an entry is
                // tapped.
                string sID = Convert.ToString(NavigationContext.QueryString["Helper"]);
                mHelper = App.OfflineHelpers.GetByID(sID);
                if (mHelper == null)
                {
                    NavigationService.GoBack();
                    return;
                }
                
                // Bild setzen
                int iPathIndex;
                string sIsoPath;
                // The file name is everything after the last '/' of the URL, e.g. "x/y/pic.jpg"
                // gives "pic.jpg" and the path "Tree/pic.jpg"; a URL without '/' gives index -1,
                // so the whole URL becomes the file name.
                iPathIndex = mHelper.URL.LastIndexOf('/');
                sIsoPath = mHelper.Tree + "/" + mHelper.URL.Substring(iPathIndex + 1, mHelper.URL.Length - iPathIndex - 1);
                using (var fs = new IsolatedStorageFileStream(sIsoPath, System.IO.FileMode.Open, IsolatedStorageFile.GetUserStoreForApplication()))
                {
                    try
                    {
                        System.Windows.Media.Imaging.BitmapImage tmpBitmap = new System.Windows.Media.Imaging.BitmapImage();
                        // None turns off delayed creation, so SetSource decodes the image at once
                        // and the WriteableBitmap built next has pixels to take.
                        tmpBitmap.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.None;
                        tmpBitmap.SetSource(fs);
                        Bitmap = new System.Windows.Media.Imaging.WriteableBitmap(tmpBitmap);
                        // ggf. Source freigeben
                        tmpBitmap.UriSource = null;
                        Bild.Source = Bitmap;
                    }
                    catch (Exception)
                    {

                    }
                }

                // Titel und Beschreibung setzen
                Title.Text = mHelper.Title;
                Description.Text = mHelper.Text;
            }
        }

        #endregion

    }
}
