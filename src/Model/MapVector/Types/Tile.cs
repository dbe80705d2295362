namespace MyTrax.Model.MapVector.Types
{
    /// <summary>
    /// A map tile by its X and Y numbers at a zoom level.
    /// </summary>
    public class Tile
    {
        public readonly long tileX;
        public readonly long tileY;
        public readonly byte zoomLevel;

        public Tile(int x, int y, byte zoom)
        {
            tileX = x;
            tileY = y;
            zoomLevel = zoom;
        }
    }
}
