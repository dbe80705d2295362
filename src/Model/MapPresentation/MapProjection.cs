/*
 * Converts between geographic coordinates, fractional Web Mercator tile coordinates with 2^zoom
 * tiles per axis, and client pixel positions, assuming 256-pixel tiles. View holds the shared
 * state that most conversions read: center position, zoom and client size. MoveClient and
 * SetCenterPosition change the center and then recompute View.VisibleWorld. Client positions count
 * from the client's top-left corner, with the view center at half the client width and height.
 */
using System;
using System.Windows;

namespace MyTrax.Model.MapPresentation
{
    public class MapProjection
    {
        public MapView View
        {
            get;
            set;
        }

        public MapProjection()
        {
            View = new MapView();
        }

        /// <summary>
        /// Returns the point reached from source after travelling distance_km along a great circle
        /// that starts at bearing_degree (0 north, 90 east) on a sphere of radius 6371 km. Example:
        /// from 0,0 with bearing 90 and 111.19 km, the angular distance is 0.01745 rad, giving
        /// latitude 0 and longitude 1 degree. The resulting longitude is not wrapped into
        /// -180..180.
        /// </summary>
        public PointD Bearing(PointD source, double bearing_degree, double distance_km)
        {
            PointD Ret = new PointD();
            // Distance divided by the radius gives the angular distance in radians, which the
            // formulas below use.
            double R = distance_km / 6371; // Earth’s radius = 6371 km 
            double bearing = bearing_degree * Math.PI / 180; // deg → rad 
            double lat1 = source.Latitude * Math.PI / 180; // Current latitude, rad 
            double lon1 = source.Longitude * Math.PI / 180; // Current longitude, rad 

            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(R) + Math.Cos(lat1) * Math.Sin(R) * Math.Cos(bearing));
            double y = Math.Cos(R) - (Math.Sin(lat1) * Math.Sin(lat2));
            double x = Math.Sin(bearing) * Math.Sin(R) * Math.Cos(lat1);
            double lon2 = Math.Atan2(x, y);

            lon2 += lon1;

            Ret.Latitude = (lat2 * 180 / Math.PI);
            Ret.Longitude = (lon2 * 180 / Math.PI);
            return Ret;
        }


        public PointF WorldToTilePos(double lon, double lat)
        {
            return new PointF((float)WorldToTilePosX(lon), (float)WorldToTilePosY(lat));
        }
        public PointD WorldToTilePosD(double lon, double lat)
        {
            return new PointD(WorldToTilePosX(lon), WorldToTilePosY(lat));
        }
        /// <summary>
        /// Columns run from 0 at longitude -180 eastward up to 2^zoom. Example: longitude 90 at
        /// zoom 2 gives 270/360*4 = 3.0. The int shift 1 &lt;&lt; zoom holds for zoom 0 to 30.
        /// </summary>
        public double WorldToTilePosX(double lon)
        {
            return (double)((lon + 180.0) / 360.0 * (1 << View.Zoom));
        }
        public double WorldToTilePosX(double lon, Int32 zoom)
        {
            return (lon + 180.0) / 360.0 * (1 << zoom);
        }
        /// <summary>
        /// Mercator row: 0 at the north edge (latitude about 85.0511) and 2^zoom at the south edge,
        /// with latitude 0 giving half of 2^zoom. The value grows without bound towards the poles.
        /// </summary>
        public double WorldToTilePosY(double lat)
        {
            return (1 - Math.Log(Math.Tan(lat * Math.PI / 180) + 1 / Math.Cos(lat * Math.PI / 180)) / Math.PI) / 2 * (1 << View.Zoom);
        }
        public double WorldToTilePosY(double lat, Int32 zoom)
        {
            return (1 - Math.Log(Math.Tan(lat * Math.PI / 180) + 1 / Math.Cos(lat * Math.PI / 180)) / Math.PI) / 2 * (1 << zoom);
        }

        /// <summary>
        /// Inverse of WorldToTilePosX/Y: X receives longitude and Y latitude, rounded to float. Row
        /// 0 maps to atan(sinh(pi)), about 85.0511 degrees, and row 2^(zoom-1) maps to 0.
        /// </summary>
        public PointF TileToWorldPos(double tile_x, double tile_y, int zoom)
        {
            PointF pos = new PointF();
            double n = Math.PI - ((2.0 * Math.PI * tile_y) / Math.Pow(2.0, zoom));

            pos.X = (float)((tile_x / Math.Pow(2.0, zoom) * 360.0) - 180.0);
            pos.Y = (float)(180.0 / Math.PI * Math.Atan(Math.Sinh(n)));

            return pos;
        }
        /// <summary>
        /// Double-precision form of TileToWorldPos, used by the bounding box and client
        /// conversions.
        /// </summary>
        public PointD TileToWorldPosD(double tile_x, double tile_y, int zoom)
        {
            PointD pos = new PointD();
            double n = Math.PI - ((2.0 * Math.PI * tile_y) / Math.Pow(2.0, zoom));

            pos.X = (tile_x / Math.Pow(2.0, zoom) * 360.0) - 180.0;
            pos.Y = 180.0 / Math.PI * Math.Atan(Math.Sinh(n));

            return pos;
        }

        /// <summary>
        /// Corner (x,y) is the tile's north-west corner and (x+1,y+1) its south-east corner,
        /// because rows grow southward. That is why the lower latitude comes from c2. Example: tile
        /// 0,0 at zoom 1 spans longitude -180..0 and latitude 0..85.05.
        /// </summary>
        public BoundingBox GetTileBoundingBox(double tile_x, double tile_y, int zoom)
        {
            BoundingBox box = new BoundingBox();
            PointD c1, c2;

            c1 = TileToWorldPosD(tile_x, tile_y, zoom);
            c2 = TileToWorldPosD(tile_x + 1, tile_y + 1, zoom);

            box.LatMin = c2.Y;
            box.LatMax = c1.Y;
            box.LonMin = c1.X;
            box.LonMax = c2.X;

            return box;
        }
        public BoundingBox GetTileBoundingBox(Map map)
        {
            return GetTileBoundingBox((double)map.X, (double)map.Y, map.Zoom);
        }

        /// <summary>
        /// Returns tile coordinates at View.Zoom, not degrees, inside a BoundingBox. The latitude
        /// fields are crossed so that LatMin holds the smaller row, which belongs to the northern
        /// edge.
        /// </summary>
        public BoundingBox GetWorldTileBoundingBox(BoundingBox world_box)
        {
            return new BoundingBox()
            {
                LonMin = WorldToTilePosX(world_box.LonMin),
                LatMin = WorldToTilePosY(world_box.LatMax),
                LonMax = WorldToTilePosX(world_box.LonMax),
                LatMax = WorldToTilePosY(world_box.LatMin)
            };
        }

        /// <summary>
        /// Takes half the client size, in tiles, on each side of the center; a 480x800 client spans
        /// 1.875 by 3.125 tiles. tl receives the western and southern edge and br the eastern and
        /// northern edge, because a larger row lies further south.
        /// </summary>
        public void CalcVisibleWorld()
        {
            double cx = 0;
            double cy = 0;

            double cwtw = 0; 
            double cwth = 0;

            cx = WorldToTilePosX(View.MapWorldCenterPosition.Longitude);
            cy = WorldToTilePosY(View.MapWorldCenterPosition.Latitude);

            cwtw = View.ClientWidth / 256.0;
            cwth = View.ClientHeight / 256.0;

            PointD tl = TileToWorldPosD(cx - cwtw * 0.5, cy + cwth * 0.5, View.Zoom);
            PointD br = TileToWorldPosD(cx + cwtw * 0.5, cy - cwth * 0.5, View.Zoom);
            
            View.VisibleWorld.Set(tl.Y, br.Y, tl.X, br.X);
        }

        /// <summary>
        /// Pans by a pixel offset, with pixels divided by 256 to get tiles. x = 256 moves the
        /// center one tile east, and y = -128 moves it half a tile north. The visible area is
        /// recomputed afterwards.
        /// </summary>
        public void MoveClient(double x, double y)
        {
            double mapx = 0;
            double mapy = 0;

            double mapCenterX, mapCenterY;

            mapCenterX = WorldToTilePosX(View.MapWorldCenterPosition.Longitude);
            mapCenterY = WorldToTilePosY(View.MapWorldCenterPosition.Latitude);

            mapx = x / 256.0 + mapCenterX;
            mapy = y / 256.0 + mapCenterY;
            
            PointD center = TileToWorldPosD(mapx, mapy,View.Zoom);
            View.MapWorldCenterPosition.Longitude = center.X;
            View.MapWorldCenterPosition.Latitude = center.Y;

            CalcVisibleWorld();
        }

        /// <summary>
        /// Same arithmetic as MoveClient, but returns the shifted position without changing the
        /// view.
        /// </summary>
        public PointD GetCenterPositionWithPixelOffset(double x, double y)
        {
            double mapx = 0;
            double mapy = 0;

            double mapCenterX, mapCenterY;

            mapCenterX = WorldToTilePosX(View.MapWorldCenterPosition.Longitude);
            mapCenterY = WorldToTilePosY(View.MapWorldCenterPosition.Latitude);

            mapx = x / 256.0 + mapCenterX;
            mapy = y / 256.0 + mapCenterY;

            return TileToWorldPosD(mapx, mapy, View.Zoom);
        }

        public void SetCenterPosition(PointD center)
        {
            View.MapWorldCenterPosition.Set(center);
            CalcVisibleWorld();
        }

        /// <summary>
        /// The pixel's offset from the client center, divided by 256, is added to the center's tile
        /// position. Example: on a 480-wide client, x = 496 lies one tile east of the center.
        /// </summary>
        public PointD ClientToWorldPos(Int32 x, Int32 y)
        {
            double mapCenterX, mapCenterY, mapWidth, mapHeight, mvx, mvy, mox, moy;

            mapCenterX = WorldToTilePosX(View.MapWorldCenterPosition.Longitude);
            mapCenterY = WorldToTilePosY(View.MapWorldCenterPosition.Latitude);

            mapWidth = View.ClientWidth * 0.5;
            mapHeight = View.ClientHeight * 0.5;

            mvx = x - mapWidth;
            mvy = y - mapHeight;

            mox = mvx / 256.0 + mapCenterX;
            moy = mvy / 256.0 + mapCenterY;

            return TileToWorldPosD(mox, moy, View.Zoom);
        }


        /// <summary>
        /// Inverse of ClientToWorldPos, rounded down to whole pixels. Results beyond the Int32
        /// range make Convert.ToInt32 throw.
        /// </summary>
        public System.Windows.Point WorldToClientPos(double lon, double lat)
        {
            double mapTileX, mapTileY, mapCenterX, mapCenterY, mapWidth, mapHeight, mvx, mvy;
            double mox = 0;
            double moy = 0;

            mapTileX = WorldToTilePosX(lon);
            mapTileY = WorldToTilePosY(lat);

            mapCenterX = WorldToTilePosX(View.MapWorldCenterPosition.Longitude);
            mapCenterY = WorldToTilePosY(View.MapWorldCenterPosition.Latitude);

            mvx = mapTileX - mapCenterX;
            mvy = mapTileY - mapCenterY;

            mapWidth = View.ClientWidth * 0.5;
            mapHeight = View.ClientHeight * 0.5;
            
            mox = Convert.ToInt32(Math.Floor(mapWidth + (mvx * 256)));
            moy = Convert.ToInt32(Math.Floor(mapHeight + (mvy * 256)));

            return new System.Windows.Point(mox, moy);
        }
        /// <summary>
        /// Same as WorldToClientPos, but keeps fractional pixels without rounding.
        /// </summary>
        public PointD WorldToClientPosD(double lon, double lat)
        {
            double mapTileX, mapTileY, mapCenterX, mapCenterY, mapWidth, mapHeight, mvx, mvy;

            mapTileX = WorldToTilePosX(lon);
            mapTileY = WorldToTilePosY(lat);

            mapCenterX = WorldToTilePosX(View.MapWorldCenterPosition.Longitude);
            mapCenterY = WorldToTilePosY(View.MapWorldCenterPosition.Latitude);

            mvx = mapTileX - mapCenterX;
            mvy = mapTileY - mapCenterY;

            mapWidth = View.ClientWidth * 0.5;
            mapHeight = View.ClientHeight * 0.5;
            
            return new PointD(mapWidth + (mvx * 256), mapHeight + (mvy * 256));
        }
        
        /// <summary>
        /// Like ClientToWorldPos, but stops at fractional tile coordinates at View.Zoom.
        /// </summary>
        public PointD ClientToTilePos(Int32 x, Int32 y)
        {
            double mapCenterX, mapCenterY, mapWidth, mapHeight, mvx, mvy, mox, moy;

            mapCenterX = WorldToTilePosX(View.MapWorldCenterPosition.Longitude);
            mapCenterY = WorldToTilePosY(View.MapWorldCenterPosition.Latitude);

            mapWidth = View.ClientWidth * 0.5;
            mapHeight = View.ClientHeight * 0.5;

            mvx = x - mapWidth;
            mvy = y - mapHeight;

            mox = mvx / 256.0 + mapCenterX;
            moy = mvy / 256.0 + mapCenterY;

            return new PointD(mox,moy);
        }

        /// <summary>
        /// Joins visible area, center, zoom and client size with '@', so the key differs whenever
        /// any one of them changes.
        /// </summary>
        public string GetUniqueKey()
        {
            return View.VisibleWorld.ToString() + "@" + View.MapWorldCenterPosition.ToString() + "@" + View.Zoom.ToString() + "@" + 
                View.ClientWidth.ToString() + "@" + View.ClientHeight.ToString();
        }


    }

}
