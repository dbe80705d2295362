/*
 * Records a stored file's name, folder, size in bytes and creation time.
 */
using System;

namespace MyTrax.Model
{
    public class FileStatistic
    {
        public string FileName { get; set; }
        public string Folder { get; set; }
        public long FileSizeBytes { get; set; }
        public DateTime CreationTimestamp { get; set; }

        public string Key
        {
            get
            {
                // Uses the same folder@name format as FileOrder.Key, so both give equal keys for
                // the same file.
                return string.Format("{0}@{1}", Folder, FileName);
            }
        }

        public FileStatistic()
        {
            FileName = string.Empty;
            Folder = string.Empty;
            FileSizeBytes = 0;
            CreationTimestamp = DateTime.MinValue;
        }
    }
}
