namespace MyTrax.Model.MapVector.Util
{
    /// <summary>
    /// What one tile query reads: the base tiles and blocks it covers, and the sub-tile mask for
    /// tiles deeper than the base zoom.
    /// </summary>
    public class QueryParameter
    {
        public int queryZoomLevel;
        public long fromBaseTileX;
        public long fromBaseTileY;
        public long toBaseTileX;
        public long toBaseTileY;
        public long fromBlockX;
        public long fromBlockY;
        public long toBlockX;
        public long toBlockY;
        public bool useTileBitmask;
        public int queryTileBitmask;
    }
}
