using System;
using MyTrax.Model.MapVector.Types;

namespace MyTrax.Model.MapVector.Util
{
    public static class QueryCalculations
    {
        /// <summary>
        /// A tile above the base zoom covers several base tiles; a deeper one lies in one base tile
        /// and reads only the ways whose 4x4 sub-tile bitmap meets its part of it.
        /// </summary>
        public static void CalculateBaseTiles(QueryParameter queryParameters, Tile tile, SubFile subFile)
        {
            int zoomDiff = tile.zoomLevel - subFile.BaseZoomLevel;
            if (zoomDiff < 0)
            {
                queryParameters.fromBaseTileX = tile.tileX << -zoomDiff;
                queryParameters.fromBaseTileY = tile.tileY << -zoomDiff;
                queryParameters.toBaseTileX = queryParameters.fromBaseTileX + (1L << -zoomDiff) - 1;
                queryParameters.toBaseTileY = queryParameters.fromBaseTileY + (1L << -zoomDiff) - 1;
            }
            else
            {
                queryParameters.fromBaseTileX = queryParameters.toBaseTileX = tile.tileX >> zoomDiff;
                queryParameters.fromBaseTileY = queryParameters.toBaseTileY = tile.tileY >> zoomDiff;
            }
            queryParameters.useTileBitmask = zoomDiff > 0;
            if (zoomDiff > 0)
            {
                queryParameters.queryTileBitmask = CalculateTileBitmask(tile, zoomDiff);
            }
        }

        public static void CalculateBlocks(QueryParameter queryParameters, SubFile subFile)
        {
            queryParameters.fromBlockX = Math.Max(queryParameters.fromBaseTileX - subFile.BoundaryTileLeft, 0);
            queryParameters.fromBlockY = Math.Max(queryParameters.fromBaseTileY - subFile.BoundaryTileTop, 0);
            queryParameters.toBlockX = Math.Min(queryParameters.toBaseTileX - subFile.BoundaryTileLeft, subFile.BlocksWidth - 1);
            queryParameters.toBlockY = Math.Min(queryParameters.toBaseTileY - subFile.BoundaryTileTop, subFile.BlocksHeight - 1);
        }

        /// <summary>
        /// Bit 15 is the upper left sub-tile, bit 0 the lower right, row by row. A tile one level
        /// below the base covers 2x2 of them, a deeper one lies in one.
        /// </summary>
        private static int CalculateTileBitmask(Tile tile, int zoomDiff)
        {
            int size = (zoomDiff == 1) ? 2 : 1;
            long x = (zoomDiff == 1) ? tile.tileX << 1 : tile.tileX >> (zoomDiff - 2);
            long y = (zoomDiff == 1) ? tile.tileY << 1 : tile.tileY >> (zoomDiff - 2);
            int mask = 0;
            for (int row = 0; row < size; row++)
                for (int col = 0; col < size; col++)
                    mask |= 1 << (15 - (int)(((y + row) & 3) * 4 + ((x + col) & 3)));
            return mask;
        }
    }
}
