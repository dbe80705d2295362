/*
 * Holds one file's payload as a bitmap, a byte array or a local URL, with a flag telling whether
 * it has been loaded.
 */
using System;
using System.Windows.Media.Imaging;

namespace MyTrax.Model
{

    public class FileContent
    {
        public FileContentType Type { get; set; }
        public bool ContentLoaded { get; set; }
        public WriteableBitmap Bitmap { get; set; }
        public byte[] ByteArray { get; set; }
        public string LocalUrl { get; set; }

        /// <summary>
        /// New content starts unloaded, which FileLoader.Start requires before accepting an order.
        /// </summary>
        public FileContent()
        {
            Bitmap = null;
            ByteArray = null;
            Type = FileContentType.LocalUrl;
            ContentLoaded = false;
        }
    }
}
