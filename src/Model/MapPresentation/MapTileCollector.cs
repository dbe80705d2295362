/*
 * Keeps a latitude/longitude bounding box chosen on screen, and lists or counts the map tiles that
 * cover it at each zoom level from Zoom up to ZoomTo inclusive. SetClientCoords fills the box and
 * the starting zoom from a projection's current view. GetTiles and CalculateTilesCount then step
 * through the zoom levels on a fresh MapProjection using the same tile-range arithmetic, so the
 * count equals the list length. IsSelected drives Background, and changes are raised through
 * INotifyPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Device.Location;
using System.ComponentModel;

namespace MyTrax.Model.MapPresentation
{
    public class MapTileCollector : INotifyPropertyChanged
    {
        public int ZoomDelta { get; set; }
        public int ZoomTo { get; set; }
        public int Zoom { get; set; }

        public string MapCode { get; set; }
        public string MapName { get; set; }
        public string Name { get; set; }
        public string IconFile { get; set; }
        public int TilesCount { get; set; }
        public string DescriptionText { get; set; }

        public long FileSizeBytes{get;set;}
        public BoundingBox BoundingBox { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected bool mIsSelected;

        public MapTileCollector()
        {
            Zoom = 10;
            ZoomDelta = 4;
            // With these defaults, levels 10 through 16 are walked, which is seven zoom levels.
            ZoomTo = 16;

            MapCode = string.Empty;
            MapName = string.Empty;
            Name = string.Empty;
            IconFile = string.Empty;
            TilesCount = 0;
            DescriptionText = string.Empty;
            BoundingBox = new BoundingBox();
        }

        public virtual string Background
        {
            get
            {
                if (IsSelected == false)
                    return ColorSettings.ListItemBackground;
                else
                    return ColorSettings.ListItemBackgroundActive;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.mIsSelected;
            }
            set
            {
                if (this.mIsSelected != value)
                {
                    // Background is derived from IsSelected, so it is notified as well. Events
                    // fire only when the value actually changes.
                    this.mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("Background");
                }
            }
        }



        public void SetClientCoords(MapProjection proj, int x1, int y1, int x2, int y2)
        {
            // The enumeration starts at the zoom the projection is currently showing.
            Zoom = proj.View.Zoom;
            PointD p1 = proj.ClientToWorldPos(x1, y1);
            PointD p2 = proj.ClientToWorldPos(x2, y2);
            BoundingBox.Set(p2.Y, p1.Y, p1.X, p2.X);

        }



        public List<Map> GetTiles()
        {
            List<Map> list = new List<Map>();
            MapProjection proj = new MapProjection();

            proj.View.Zoom = Zoom;

            while (true)
            {
                // Pairing LonMin with LatMax and LonMax with LatMin gives the opposite corners
                // used as the low and high ends of the x and y tile ranges.
                PointD pMin = proj.WorldToTilePosD(BoundingBox.LonMin, BoundingBox.LatMax);
                PointD pMax = proj.WorldToTilePosD(BoundingBox.LonMax, BoundingBox.LatMin);

                // Floor maps a fractional tile position to the tile that contains it. For example,
                // x from 3.7 to 5.2 covers tiles 3, 4 and 5.
                int x1 = Convert.ToInt32(Math.Floor(pMin.X));
                int y1 = Convert.ToInt32(Math.Floor(pMin.Y));
                int x2 = Convert.ToInt32(Math.Floor(pMax.X));
                int y2 = Convert.ToInt32(Math.Floor(pMax.Y));

                for (int x = x1; x <= x2; x++)
                    for (int y = y1; y <= y2; y++)
                    {
                        Map map = new Map(x, y, proj.View.Zoom);
                        list.Add(map);
                    }
                // The check runs after the tiles are added, so ZoomTo itself is included. If Zoom
                // is already at or above ZoomTo, only that one level is produced.
                if (proj.View.Zoom >= ZoomTo)
                {
                    break;
                }
                proj.View.Zoom++;
            }

            return list;
        }

        public int CalculateTilesCount()
        {
            MapProjection proj = new MapProjection();
            int TilesCount = 0;

            proj.View.Zoom = Zoom;
            while (true)
            {
                PointD pMin = proj.WorldToTilePosD(BoundingBox.LonMin, BoundingBox.LatMax);
                PointD pMax = proj.WorldToTilePosD(BoundingBox.LonMax, BoundingBox.LatMin);

                int x1 = Convert.ToInt32(Math.Floor(pMin.X));
                int y1 = Convert.ToInt32(Math.Floor(pMin.Y));
                int x2 = Convert.ToInt32(Math.Floor(pMax.X));
                int y2 = Convert.ToInt32(Math.Floor(pMax.Y));

                // The bounds are inclusive, hence the +1. For example, x from 3 to 5 and y from 10
                // to 11 gives 3 × 2 = 6 tiles.
                TilesCount += (x2 - x1 + 1) * (y2 - y1 + 1);
                if (proj.View.Zoom >= ZoomTo)
                {
                    break;
                }
                proj.View.Zoom++;
            }

            // The local variable shadows the property, so this. is needed to store the total.
            this.TilesCount = TilesCount;
            return TilesCount;
        }

        public string FileSizeMB
        {
            // Bytes are divided by 1024 twice. For example, 1572864 bytes gives "1.5 MB".
            get { return string.Format("{0:0.0} MB", FileSizeBytes / 1024.0 / 1024.0); }
        }

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
