/*
 * Converts between tile numbers and longitude or latitude at a zoom level by delegating to one
 * shared MapProjection. Coordinates are turned into the tile that contains them.
 */
using System;
using MyTrax.Model.MapPresentation;

namespace MyTrax.Model.MapVector.Util
{
    /// <summary>
    /// Tile numbers and coordinates at a zoom level, on the maths of MapProjection.
    /// </summary>
    public static class MercatorProjection
    {
        private static readonly MapProjection Projection = new MapProjection();

        public static double tileYToLatitude(long tileY, byte zoomLevel)
        {
            return Projection.TileToWorldPosD(0, tileY, zoomLevel).Latitude;
        }

        public static double tileXToLongitude(long tileX, byte zoomLevel)
        {
            return Projection.TileToWorldPosD(tileX, 0, zoomLevel).Longitude;
        }

        public static long longitudeToTileX(double longitude, byte zoomLevel)
        {
            return ToTile(Projection.WorldToTilePosX(longitude, zoomLevel), zoomLevel);
        }

        public static long latitudeToTileY(double latitude, byte zoomLevel)
        {
            return ToTile(Projection.WorldToTilePosY(latitude, zoomLevel), zoomLevel);
        }

        /// <summary>
        /// Clamps to the valid tiles 0 to 2^zoom - 1 before flooring. At zoom 2, 3.7 gives 3 and
        /// -0.2 gives 0, so positions off the map land on the edge tile.
        /// </summary>
        private static long ToTile(double tilePos, byte zoomLevel)
        {
            return (long)Math.Floor(Math.Clamp(tilePos, 0, (1L << zoomLevel) - 1));
        }
    }
}
