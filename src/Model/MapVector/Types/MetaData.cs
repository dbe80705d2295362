namespace MyTrax.Model.MapVector.Types
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Holds the header fields read from an offline vector map file. The event can be subscribed to
    /// and unsubscribed from on any thread.
    /// </summary>
    public class MetaData : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler propertyChanged;

        public MetaData()
        {
            // Every string and list starts non-null, so a partly read header can be used without
            // null checks.
            this.MagicByte = string.Empty;
            this.HeaderSize = 0;
            this.FileVersion = 0;
            this.FileSize = 0L;
            this.DateOfCreation = DateTime.MinValue;
            this.BoundingBox = new BoundingBox();
            // The tile size defaults to 256 until the file header gives its own value.
            this.TileSize = 256;
            this.Projection = string.Empty;
            this.Flags = 0;
            this.MapStartPosition = new PointD();
            this.StartZoomLevel = 0;
            this.Language = string.Empty;
            this.Comment = string.Empty;
            this.CreatedBy = string.Empty;
            // The tag lists start empty and are replaced or filled when tags are read.
            this.POITags = new List<string>();
            this.WayTags = new List<string>();
            this.ZoomLevelCount = 0;
        }

        /// <summary>
        /// Fires when a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler temp;
                // Delegates are immutable, so Combine builds a new list and this loop publishes it
                // without a lock.
                do
                {
                    temp = handler;
                    PropertyChangedEventHandler curr = (PropertyChangedEventHandler)Delegate.Combine(temp, value);
                    // The swap only succeeds if the field still holds the delegate read earlier.
                    // If another thread subscribed or unsubscribed meanwhile, the call returns
                    // that newer value and the loop retries with it, so no concurrent change is
                    // lost.
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, curr, temp);
                }
                while (handler != temp);
            }
            remove
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler temp;
                do
                {
                    temp = handler;
                    // Removing a handler that is not subscribed gives back the same delegate, so
                    // the swap succeeds at once and nothing changes. Removing the last handler
                    // leaves the field null.
                    PropertyChangedEventHandler curr = (PropertyChangedEventHandler)Delegate.Remove(temp, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, curr, temp);
                }
                while (handler != temp);
            }
        }

        /// <summary>
        /// Gets or sets the magic byte
        /// </summary>
        /// <value>
        /// The magic byte.
        /// </value>
        public string MagicByte { get; set; }

        /// <summary>
        /// Gets or sets the size of the header.
        /// </summary>
        /// <value>
        /// The size of the header.
        /// </value>
        public uint HeaderSize { get; set; }

        /// <summary>
        /// Gets or sets the file version.
        /// </summary>
        /// <value>
        /// The file version.
        /// </value>
        public uint FileVersion { get; set; }

        /// <summary>
        /// Gets or sets the size of the file.
        /// </summary>
        /// <value>
        /// The size of the file.
        /// </value>
        public ulong FileSize { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        public DateTime DateOfCreation { get; set; }

        /// <summary>
        /// Gets or sets the bounding box.
        /// </summary>
        /// <value>
        /// The bounding box.
        /// </value>
        public BoundingBox BoundingBox { get; set; }

        /// <summary>
        /// Gets or sets the size of the tile.
        /// </summary>
        /// <value>
        /// The size of the tile.
        /// </value>
        public ushort TileSize { get; set; }

        /// <summary>
        /// Gets or sets the projection.
        /// </summary>
        /// <value>
        /// The projection.
        /// </value>
        public string Projection { get; set; }

        /// <summary>
        /// Gets or sets the flags.
        /// </summary>
        /// <value>
        /// The flags.
        /// </value>
        public byte Flags { get; set; }

        /// <summary>
        /// Gets or sets the start position.
        /// </summary>
        /// <value>
        /// The start position.
        /// </value>
        public PointD MapStartPosition { get; set; }

        /// <summary>
        /// Gets or sets the start zoom level.
        /// </summary>
        /// <value>
        /// The start zoom level.
        /// </value>
        public byte StartZoomLevel { get; set; }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>
        /// The language.
        /// </value>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the creator.
        /// </summary>
        /// <value>
        /// The creator.
        /// </value>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the POI tags.
        /// </summary>
        /// <value>
        /// The POI tags.
        /// </value>
        public List<string> POITags { get; set; }

        /// <summary>
        /// Gets or sets the way tags.
        /// </summary>
        /// <value>
        /// The way tags.
        /// </value>
        public List<string> WayTags { get; set; }

        /// <summary>
        /// Gets or sets the zoom level count.
        /// </summary>
        /// <value>
        /// The zoom level count.
        /// </value>
        public byte ZoomLevelCount { get; set; }

        private void NotifyPropertyChanged(string property)
        {
            // With no subscribers the field is null and no event is raised.
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
