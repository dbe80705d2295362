/*
 * Rewrites navigation URIs: any containing "/FileTypeAssociation" go to the file association page
 * with the text after "fileToken=" passed on, and all others are returned unchanged.
 */
using System;
using System.Windows.Navigation;

namespace MyTrax.Model.SDCard
{
    public class SDCardUriMapper : UriMapperBase
    {
        string tempUri;

        public override Uri MapUri(Uri uri)
        {
            tempUri = uri.ToString();

            //someone wants a SD card file ?
            if (tempUri.Contains("/FileTypeAssociation"))
            {
                // 10 is the length of "fileToken="; if that is absent, IndexOf gives -1 and
                // copying starts at index 9.
                int fileIDIndex = tempUri.IndexOf("fileToken=") + 10;
                string sdCardFileName = tempUri.Substring(fileIDIndex);

                return new Uri("/Pages/PageFileAssociation.xaml?fileToken=" + sdCardFileName, UriKind.Relative);
            }
            else
            {
                return uri;
            }            
        }
    }
}
