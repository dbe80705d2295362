/*
 * Runs the render pass for one tile. Ways and points of interest are projected into the tile's
 * pixel space, discarded when off the canvas, matched against style rules, and drawn by the
 * virtual *Client methods. This class draws into OutputText as text commands and subclasses can
 * override the drawing. RenderStart resets the per-pass counters and rule timer. Bitmap must be
 * set before RenderWay or RenderPOI, because both read the tile's zoom and position from it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using MyTrax.Model.MapVector.Rule;
using MyTrax.Model.MapVector.Types;
using System.Diagnostics;
using System.Text;
using Windows.Storage.Streams;


namespace MyTrax.Model.MapPresentation
{
    public class MapRenderTarget
    {

        public BoundingBox TileBoundingBox
        {
            get;
            set;
        }
        public double CanvasSizeX
        {
            get;
            set;
        }
        public double CanvasSizeY
        {
            get;
            set;
        }
        public bool SkipOuterLines
        {
            get;
            set;
        }
        public long SkipCounterWay
        {
            get;
            set;
        }
        public long SkipCounterPOI
        {
            get;
            set;
        }
        
        public bool RenderInProgress
        {
            get;
            set;
        }
        public MapBitmap Bitmap
        {
            get;
            set;
        }
        public MapSource Source
        {
            get;
            set;
        }
        public Rule Rules
        {
            get;
            set;
        }
        public RuleSettings RuleSettings
        {
            get;
            set;
        }
        
        public RuleLookup RuleLookup
        {
            get;
            set;
        }

        /// <summary>
        /// Reused buffer of ClientCoordsMaxCount points, allocated on the first way. Each sub-way
        /// overwrites it from index 0, so only its first GeoPoints[n].Length entries are current.
        /// </summary>
        public PointD [] ClientCoords
        {
	        get;
	        set;
        }
        public int ClientCoordsMaxCount
        {
            get;
            set;
        }
        
        public double StrokeWidthFactor
        {
        	get;
        	set;
        }
        /// <summary>
        /// Derived from CanvasSizeX only in the constructor, so changing CanvasSizeX later leaves
        /// it unchanged.
        /// </summary>
        public double ScaleFactor
        {
            get;
            set;
        }
        
        /// <summary>
        /// Fixed English culture, so formatted coordinates use '.' as the decimal separator
        /// whatever the device culture.
        /// </summary>
        protected CultureInfo culEn = new CultureInfo("en");
        /// <summary>
        /// Accumulates rule lookup time over a render pass and is reset by RenderStart.
        /// </summary>
        protected Stopwatch stp_rule = new Stopwatch();
        
        public String OutputText
        {
             get;
             set;
        }

        public MapRenderTarget()
        {
            Bitmap = null;
            Source = null;
            TileBoundingBox = null;
            CanvasSizeX = 256.0;
            CanvasSizeY = 256.0;
            ScaleFactor = CanvasSizeX / 256.0;
            SkipOuterLines = true;
            ClientCoords = null;
            ClientCoordsMaxCount = 1000;
            OutputText = String.Empty;
            StrokeWidthFactor = 4.0;
            
            RuleSettings = new RuleSettings();
            
            RuleLookup = null;
        }
        
        /// <summary>
        /// A way whose first sub-way has more points than ClientCoordsMaxCount is skipped as a
        /// whole. A later sub-way too long for the buffer is skipped on its own.
        /// </summary>
        public virtual void RenderWay(Way way)
        {
            if (way.GeoPoints[0].Length > ClientCoordsMaxCount)
            {
                return;
            }

            if (ClientCoords == null)
            {
                ClientCoords = new PointD[ClientCoordsMaxCount];
                for (int i = 0; i < ClientCoordsMaxCount; i++)
                {
                    ClientCoords[i] = new PointD();
                }
            }

            PointD pt_wrld_pos = new PointD();
            PointD pt_tile_pos = new PointD();
            List<Rule> rules_approved = null;
            // Outcode accumulator in the Cohen–Sutherland manner. It starts with all four bits set
            // and is ANDed with each outcode of the first sub-way, so it stays nonzero only when
            // every point lies beyond the same edge. Example: points at x = -10 (0x01) and x = 300
            // (0x04) give 0, and the way is drawn because it crosses the tile.
            int cl_mask = 0x0f; 

            // convert 
            for (int cl_way = 0; cl_way < way.GeoPoints.Length; cl_way++)
            {
                if (way.GeoPoints[cl_way].Length > ClientCoords.Length)
                {
                    continue;
                }
	            for (int i = 0; i < way.GeoPoints[cl_way].Length; i++) 
	            {
	                PointD geo = way.GeoPoints[cl_way][i];

                    pt_wrld_pos.X = WorldToTilePosX(geo.Longitude, Bitmap.Map.Zoom);
                    pt_wrld_pos.Y = WorldToTilePosY(geo.Latitude, Bitmap.Map.Zoom);

                    // Tile position minus the tile index, scaled by canvas size. Example: zoom 1,
                    // Map.X 1 and longitude 90 give tile x 1.5 and pixel x 128.
                    pt_tile_pos.X = (pt_wrld_pos.X - Bitmap.Map.X) * CanvasSizeX;
                    pt_tile_pos.Y = (pt_wrld_pos.Y - Bitmap.Map.Y) * CanvasSizeY;

                    ClientCoords[i].X = pt_tile_pos.X;
                    ClientCoords[i].Y = pt_tile_pos.Y;
	                    
                    // Only the first sub-way decides visibility, and clip checks stop once the
                    // mask reaches 0. Later sub-ways inherit that result and their rules.
                    if (cl_way == 0 && cl_mask > 0)
                    {
                        cl_mask &= GetClipMask(pt_tile_pos);
                    }
	            }
                
                if (cl_mask == 0)
                {
                    if (cl_way == 0)
                    {
                        stp_rule.Start();

                        // Exact matching runs the interpreter on the tag strings at the tile's
                        // zoom. Otherwise the lookup combines the precomputed tag ids.
                        if (RuleSettings.RuleExactMatch == true)
                        {
                            RuleLookup.Interpreter.Zoom = Bitmap.Map.Zoom;
                            RuleLookup.Interpreter.Interpret(RuleEntity.Way, way.Tags);
                            rules_approved = RuleLookup.Interpreter.RulesResult;
                        }
                        else
                            rules_approved = RuleLookup.Combine(RuleEntity.Way, way.TagIds, Bitmap.Map.Zoom);
                        
                        stp_rule.Stop();
                    }

                    // A way with no matching rules counts as skipped, and its remaining sub-ways
                    // are not drawn.
                    if (rules_approved.Count > 0)
                    {
                        RenderWayClient(way, cl_way, rules_approved);
                    }
                    else
                    {
                        SkipCounterWay++;
                        return;
                    }
                }
                else
                {
                    // Way not visible
                    SkipCounterWay++;
                    return;
                }
            } 
            
        }
        
        /// <summary>
        /// Reads the ClientCoords that RenderWay filled for this sub-way, so it must run before the
        /// next sub-way is converted. Each point is written with two decimals, for example
        /// line(12.30,45.00 100.00,7.50 );.
        /// </summary>
        public virtual void RenderWayClient(Way way, int sub_way, List<Rule> approved_rules)
        {
        	StringBuilder sb = new StringBuilder();

            sb.Append("line(");

			// convert 
            for (int i = 0; i < way.GeoPoints[sub_way].Length; i++) 
            {
                sb.AppendFormat(culEn, "{0:0.00},{1:0.00} ",ClientCoords[i].X,ClientCoords[i].Y);
            }

            sb.Append(");");
            OutputText += sb.ToString();
        }
        
        /// <summary>
        /// Unlike ways, points are clip-tested with RuleSettings.TileClipTolerance pixels of
        /// margin, so with tolerance 10 a point at x = -5 is still drawn. The pixel position is
        /// written into poi.Position.X and Y, which RenderPOIClient reads. Points without matching
        /// rules are not counted as skipped.
        /// </summary>
        public virtual void RenderPOI(PointOfInterest poi)
        {
            PointD pt_world_pos = new PointD();
            PointD pt_tile_pos = new PointD();
            int cl_mask = 0x0f; 

            pt_world_pos.X = WorldToTilePosX(poi.Position.Longitude,Bitmap.Map.Zoom);
            pt_world_pos.Y = WorldToTilePosY(poi.Position.Latitude,Bitmap.Map.Zoom);

            pt_tile_pos.X = (pt_world_pos.X - Bitmap.Map.X) * CanvasSizeX;
            pt_tile_pos.Y = (pt_world_pos.Y - Bitmap.Map.Y) * CanvasSizeY;
            
            poi.Position.X = pt_tile_pos.X;
            poi.Position.Y = pt_tile_pos.Y;

            List<Rule> rules_approved = null;

            cl_mask = GetClipMask(pt_tile_pos,RuleSettings.TileClipTolerance);

            if (cl_mask == 0)
            {
                if (RuleSettings.RuleExactMatch == true)
                {
                    RuleLookup.Interpreter.Zoom = Bitmap.Map.Zoom;
                    RuleLookup.Interpreter.Interpret(RuleEntity.Node, poi.Tags);
                    rules_approved = RuleLookup.Interpreter.RulesResult;
                }
                else
                    rules_approved = RuleLookup.Combine(RuleEntity.Node, poi.TagIds, Bitmap.Map.Zoom);

                if (rules_approved.Count > 0)
                {
                    RenderPOIClient(poi, rules_approved);
                }
            }
            else
            {
                // POI not visible
                SkipCounterPOI++;
            }

        }
        
        /// <summary>
        /// Appends the pixel position followed by every tag string, each followed by a space.
        /// </summary>
        public virtual void RenderPOIClient(PointOfInterest poi, List<Rule> approved_rules)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(culEn, "poi({0:0.00},{1:0.00} ",poi.Position.X,poi.Position.Y);

            foreach (String tag in poi.Tags)
            {
                sb.Append(tag);
                sb.Append(" ");
            }

            sb.Append(");");
            OutputText += sb.ToString();
        }
        
        /// <summary>
        /// Called at the start of each pass to clear the skip counters and the rule timer.
        /// </summary>
        public virtual void RenderStart()
        {
            RenderInProgress = true;
            SkipCounterWay = 0;
            SkipCounterPOI = 0;
            stp_rule.Reset();
        }
        
        public virtual void RenderEnd()
        {
            RenderInProgress = false;
        }



        /// <summary>
        /// Outcode bits are 0x01 left, 0x02 above, 0x04 right and 0x08 below the canvas widened by
        /// tolerance on each side, and 0 means inside. Example: with a 256 canvas, (300,-4) gives
        /// 0x06.
        /// </summary>
        protected int GetClipMask(PointD cl_pos, double tolerance = 0.0)
        {
            Int32 action = 0;

            if (cl_pos.X < -tolerance)
            {
                action |= 0x01;
            }

            if (cl_pos.Y < -tolerance)
            {
                action |= 0x02;
            }

            if (cl_pos.X > CanvasSizeX + tolerance)
            {
                action |= 0x04;
            }

            if (cl_pos.Y > CanvasSizeY + tolerance)
            {
                action |= 0x08;
            }

            return action;
        }

        /// <summary>
        /// Same tile formulas as MapProjection, with the zoom passed in explicitly.
        /// </summary>
        protected double WorldToTilePosX(double lon, int zoom)
        {
            return (double)((lon + 180.0) / 360.0 * (1 << zoom));
        }
        protected double WorldToTilePosY(double lat, int zoom)
        {
            return (1 - Math.Log(Math.Tan(lat * Math.PI / 180) + 1 / Math.Cos(lat * Math.PI / 180)) / Math.PI) / 2 * (1 << zoom);
        }
    }


    /// <summary>
    /// Pairs a UI element with an order value held in RowInStyleFile, so that elements can be
    /// sorted by it.
    /// </summary>
    public class MapRenderTargetCanvasSortItem
    {
        public long RowInStyleFile;
        public UIElement UIElement;

        public MapRenderTargetCanvasSortItem(long order, UIElement element)
        {
            RowInStyleFile = order;
            UIElement = element;
        }
    }
}
