/*
 * Renders one vector map tile at a time on a single background thread and reports each finished
 * tile through an event raised on the UI dispatcher. Start hands over a bitmap and a source and
 * flags a load. LoaderThread polls that flag and calls Render, which reads the tile's ways and
 * points of interest and draws them through the render target. The loop then waits until the
 * target stops reporting that it is rendering, and raises RenderDone. Start accepts work only
 * while Bitmap is null, so a caller must call Release after each tile before starting the next.
 */
using System;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Threading;
using System.Windows;
using MyTrax.Model.MapVector;
using MyTrax.Model.MapVector.Types;
using MyTrax.Model.MapVector.Rule;
using System.Windows.Controls;

namespace MyTrax.Model.MapPresentation {
    /// <summary>
    /// Rendering klasa za VMAP format
    /// </summary>
    public class MapRenderVMAP {

        /// <summary>
        /// Created on the first accepted Start and kept for the life of the object; later Start
        /// calls reuse the same polling loop.
        /// </summary>
        protected Thread mThread;
        protected bool mStartLoad;
        protected bool mWaitSDCard;
        protected int mPingCount;

        public MapSource Source { get; protected set; }
        public MapBitmap Bitmap { get; protected set; }
        public bool Idle { get; protected set; }
        public bool Error { get; protected set; }
        public int ID { get; set; }

        public event EventHandler<RenderDoneEventArgs> RenderDone;
        public MapVectorFile VectorFile { get; set; }
        public MapVectorFileReader VectorFileReader { get; set; }
        public MapRenderTarget RenderTarget { get; set; }
        public Rule Rules { get; set; }
        public RuleSettings RuleSettings { get; set; }
        public RuleLookup RuleLookup { get; set; }
        public RuleLookup RuleLookupReduction { get; set; }

        public MapRenderVMAP() {
            VectorFile = null;
            VectorFileReader = null;
            Source = null;
            Bitmap = null;
            Idle = true;
            Error = false;
            ID = 0;
            mStartLoad = false;
            RenderTarget = new MapRenderTargetCanvas();
            Rules = null;
            RuleSettings = new RuleSettings();
            RuleLookup = null;
            RuleLookupReduction = null;
        }

        public bool Start(MapBitmap bitmap, MapSource source) {
            // All three must hold: the loop is not rendering, no load is pending, and Release has
            // cleared the previous bitmap. Otherwise the request is refused with false and nothing
            // changes.
            if (this.Idle && (mStartLoad == false) && (this.Bitmap == null)) {
                this.Bitmap = bitmap;
                this.Source = source;

                if (mThread == null) {
                    mThread = new Thread(LoaderThread);
                    mThread.IsBackground = true;
                    mThread.Start();
                }

                mStartLoad = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clearing Bitmap is what lets the next Start succeed, and clearing the flag also cancels
        /// a pending load that the loop has not picked up yet.
        /// </summary>
        public void Release() {
            Bitmap = null;
            mStartLoad = false;
        }

        protected void LoaderThread() {
            while (true) {
                // This local copy, not the property, decides in both the normal and the exception
                // path whether a render was under way for this pass.
                MapBitmap bitmap = Bitmap;
                try {
                    if (mStartLoad && (bitmap != null) && (Source != null)) {
                        Idle = false;
                        // Error is set before rendering and cleared once Render returns, so only a
                        // render that throws reports true in the RenderDone event.
                        Error = true;
                        Render();
                        Error = false;
                        // RenderDone must not fire while the target still reports RenderInProgress
                        // after Render returns, so the loop spins in 1 ms steps until it clears.
                        while (RenderTarget.RenderInProgress)
                            Thread.Sleep(1);

                        mStartLoad = false;
                        // RenderDone is raised on the UI dispatcher with values captured here, so a
                        // later Release does not affect the handler.
                        RaiseRenderDone(bitmap, Error);
                    }
                    else {
                        Thread.Sleep(1);
                    }
                    Idle = true;
                }
                catch (Exception ex) {
                    // Only a load that is still pending gets a failure event; if Release already
                    // cleared the flag, the exception is swallowed without notifying anyone.
                    if (mStartLoad && (bitmap != null)) {
                        mStartLoad = false;
                        Error = true;
                        RaiseRenderDone(bitmap, true);
                    }
                    Idle = true;
                }
            }
        }

        private void RaiseRenderDone(MapBitmap bitmap, bool error) {
            string map = bitmap.Map.ToString();
            int id = ID;
            Deployment.Current.Dispatcher.BeginInvoke(() => {
                if (RenderDone != null)
                    RenderDone(this, new RenderDoneEventArgs(map, id, error));
            });
        }

        protected void Render() {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            // A reduction lookup switches the reader to rule reduction and turns off exact rule
            // matching; without one, reduction is off and exact matching is on.
            VectorFileReader.RuleLookupReduction = RuleLookupReduction;
            VectorFileReader.UseRuleReduction = RuleLookupReduction != null;
            RuleSettings.RuleExactMatch = RuleLookupReduction == null;
            Tile tile = new Tile(Bitmap.Map.X, Bitmap.Map.Y, (byte)Bitmap.Map.Zoom);
            MapReadResult readResult = VectorFileReader.ReadMapData(tile);

            MapProjection proj = new MapProjection();
            RenderTarget.TileBoundingBox = proj.GetTileBoundingBox(Bitmap.Map.X, Bitmap.Map.Y, Bitmap.Map.Zoom);
            RenderTarget.Bitmap = Bitmap;
            RenderTarget.Source = Source;
            RenderTarget.Rules = Rules;
            RenderTarget.RuleSettings = RuleSettings;
            RenderTarget.RuleLookup = RuleLookup;
            RenderTarget.StrokeWidthFactor = RuleSettings.GetStrokeWidthFactor(Bitmap.Map.Zoom);
            RenderTarget.CanvasSizeX = RenderTarget.CanvasSizeY = App.MapOptions.VectorTileSize;
            // Scale is relative to a 256-pixel tile, so a VectorTileSize of 512 gives 2.0.
            RenderTarget.ScaleFactor = RenderTarget.CanvasSizeX / 256d;

            watch.Restart();
            RenderTarget.RenderStart();
            int numPoints;
            foreach (Way way in readResult.Ways) {
                // Only the first coordinate list of a way is checked, and a way whose first list
                // has fewer than two points cannot form a line, so it is skipped.
                numPoints = way.GeoPoints[0].Length;
                if(numPoints > 1)
                    RenderTarget.RenderWay(way);
            }

            foreach (PointOfInterest poi in readResult.PointOfInterests) {
                RenderTarget.RenderPOI(poi);
            }

            RenderTarget.RenderEnd();
            var output_text_debug = RenderTarget.OutputText;
        }
    }
}
