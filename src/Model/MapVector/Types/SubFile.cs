using MyTrax.Model.MapVector.Util;

namespace MyTrax.Model.MapVector.Types
{
    /// <summary>
    /// One zoom interval of a map file: its blocks are the tiles of the base zoom level that the map
    /// covers, row by row, each found through a 5-byte entry of the index.
    /// </summary>
    public class SubFile
    {
        public byte BaseZoomLevel { get; set; }
        public byte MinimalZoomLevel { get; set; }
        public byte MaximalZoomLevel { get; set; }
        public long SubFileStartPosition { get; set; }
        public long SubFileSize { get; set; }
        public long IndexStartAddress { get; set; }
        public long IndexEndAddress { get; set; }
        public long BoundaryTileLeft { get; set; }
        public long BoundaryTileTop { get; set; }
        public long BoundaryTileRight { get; set; }
        public long BoundaryTileBottom { get; set; }
        public long BlocksWidth { get; set; }
        public long BlocksHeight { get; set; }
        public long BlocksCount { get; set; }

        /// <summary>
        /// Needs BaseZoomLevel and IndexStartAddress to be set.
        /// </summary>
        public void CalculateTileBoundaries(BoundingBox box)
        {
            BoundaryTileLeft = MercatorProjection.longitudeToTileX(box.LonMin, BaseZoomLevel);
            BoundaryTileRight = MercatorProjection.longitudeToTileX(box.LonMax, BaseZoomLevel);
            BoundaryTileTop = MercatorProjection.latitudeToTileY(box.LatMax, BaseZoomLevel);
            BoundaryTileBottom = MercatorProjection.latitudeToTileY(box.LatMin, BaseZoomLevel);
            BlocksWidth = BoundaryTileRight - BoundaryTileLeft + 1;
            BlocksHeight = BoundaryTileBottom - BoundaryTileTop + 1;
            BlocksCount = BlocksWidth * BlocksHeight;
            IndexEndAddress = IndexStartAddress + BlocksCount * 5;
        }
    }
}
