/*
 * Describes one file to fetch: its remote URL, its folder and name under a loader's main folder,
 * and its content state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MyTrax.Model
{
    public class FileOrder
    {
        public string Folder { get; set; }
        public string FileName { get; set; }
        public string Url { get; set; }

        public FileContent Content { get; set; }
        public DateTime CreationTimestamp { get; set; }

        public string Key
        {
            get
            {
                return string.Format("{0}@{1}", Folder, FileName);
            }
        }

        /// <summary>
        /// Empty strings let path building test Length without null checks.
        /// </summary>
        public FileOrder()
        {
            Folder = string.Empty;
            FileName = string.Empty;
            Url = string.Empty;
            CreationTimestamp = DateTime.MinValue;
            Content = new FileContent();
        }
     }
}
