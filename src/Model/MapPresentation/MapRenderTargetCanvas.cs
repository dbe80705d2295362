/*
 * Draws one map tile onto a Silverlight Canvas and saves it as a JPEG in isolated storage.
 * RenderStart resets the per-render buckets and queues creation of the canvas. RenderWayClient and
 * RenderPOIClient turn each approved rule instruction into a shape, image or text block and file
 * it in one of 32 layer buckets. RenderEnd adds the buckets to the canvas in index order,
 * optionally ordering each bucket by style-file row, then rasterises the canvas and writes the
 * file. All UI work goes through Dispatcher.BeginInvoke, so it runs on the UI thread in the order
 * the calls were queued.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using MyTrax.Model.MapVector.Rule;
using MyTrax.Model.MapVector.Types;

namespace MyTrax.Model.MapPresentation
{
  public class MapRenderTargetCanvas : MapRenderTarget
  {
    protected Canvas RenderCanvas { get; set; }
    /// <summary>
    /// One list per drawing slot, max_layer * sublayers_per_layer = 32 lists. RenderEnd adds them
    /// to the canvas in index order, so later indices draw on top. Index 31 collects symbols,
    /// captions and all POI output.
    /// </summary>
    protected List<List<MapRenderTargetCanvasSortItem>> CanvasElements = new List<List<MapRenderTargetCanvasSortItem>>();
    /// <summary>
    /// Dash arrays are parsed with this culture so "." is always the decimal separator, e.g.
    /// "3,1.5" gives 3 and 1.5.
    /// </summary>
    protected CultureInfo mCulEN = new System.Globalization.CultureInfo("en");
    protected int max_layer = 16;
    protected int sublayers_per_layer = 2;
    /// <summary>
    /// When true, RenderEnd orders each bucket by RowInStyleFile and line shapes share their way's
    /// even sublayer. When false, insertion order is kept, lines move to the odd sublayer, and rows
    /// up to 3 are pushed to the front of their bucket.
    /// </summary>
    protected bool with_sorting = true;
    /// <summary>
    /// Pixel boxes of captions already placed in this render, used to drop later captions that IsIn
    /// reports as clashing. Cleared in RenderStart.
    /// </summary>
    protected List<BoundingBox> caption_boxes = new List<BoundingBox>();

    public MapRenderTargetCanvas()
    {
      RenderCanvas = null;
    }

    /// <summary>
    /// Must run before any RenderWayClient or RenderPOIClient call of the same tile. The buckets
    /// are rebuilt immediately on the calling thread, while the canvas is only created once the
    /// dispatcher runs the queued lambda.
    /// </summary>
    public override void RenderStart()
    {
      base.RenderStart();
      CanvasElements.Clear();
      for (int i = 0; i < max_layer * sublayers_per_layer; i++)
        CanvasElements.Add(new List<MapRenderTargetCanvasSortItem>());
      caption_boxes.Clear();
      Deployment.Current.Dispatcher.BeginInvoke(() =>
      {
        // Built on the UI thread because Canvas is a UI element. RenderEnd, queued later, relies
        // on this having run first.
        RenderCanvas = new Canvas
        {
          Width = CanvasSizeX,
          Height = CanvasSizeY,
          Background = new SolidColorBrush(GetColorFromString(Rules.MapBackground))
        };
        RenderCanvas.Children.Clear();
      });
    }

    /// <summary>
    /// Overwrites the way's sub-way points with ClientCoords, index for index. ClientCoords
    /// therefore needs at least as many entries as the sub-way has points, and it is read now on
    /// the calling thread, not later in the queued lambda.
    /// </summary>
    public override void RenderWayClient(Way way, int sub_way, List<MapVector.Rule.Rule> approved_rules)
    {
      for (int i = 0; i < way.GeoPoints[sub_way].Length; i++)
      {
        way.GeoPoints[sub_way][i].X = ClientCoords[i].X;
        way.GeoPoints[sub_way][i].Y = ClientCoords[i].Y;
      }
      Deployment.Current.Dispatcher.BeginInvoke(() =>
      {
        // Each instruction of each rule yields at most one element. Lines and areas go into bucket
        // 2 * way.Layer (+1 for lines when unsorted), so way.Layer must lie in 0..15. Symbols and
        // captions go to bucket 31.
        for (int r = 0; r < approved_rules.Count; r++)
          for (int i = 0; i < approved_rules[r].Instructions.Count; i++)
          {
          Instruction instruction = approved_rules[r].Instructions[i];
          Shape shape = null;
          int layer = way.Layer * sublayers_per_layer;
          int offset = (with_sorting == true) ? 0 : 1;
          // LineSymbol instructions are drawn as a plain polyline, the same as Line.
          if ((instruction.GetType() == typeof(MapVector.Rule.Line)) || (instruction.GetType() == typeof(LineSymbol)))
          {
            Polyline polyline = new Polyline();
            for (int j = 0; j < way.GeoPoints[sub_way].Length; j++)
            {
              polyline.Points.Add(new Point(way.GeoPoints[sub_way][j].X, way.GeoPoints[sub_way][j].Y));
            }
            shape = polyline;
            layer = layer + offset;
          }
          else if (instruction.GetType() == typeof(Area))
          {
            Polygon polygon = new Polygon();
            for (int j = 0; j < way.GeoPoints[sub_way].Length; j++)
            {
              polygon.Points.Add(new Point(way.GeoPoints[sub_way][j].X, way.GeoPoints[sub_way][j].Y));
            }
            polygon.Fill = new SolidColorBrush(GetColorFromString(instruction.Fill));
            shape = polygon;
          }
          else if ((RuleSettings.WithoutSymbols == false) && (sub_way == 0) && (instruction.GetType() == typeof(MapVector.Rule.Symbol)))
          {
            MapVector.Rule.Symbol sym = (MapVector.Rule.Symbol)instruction;
            if (sym.BitmapFile.Length > 0)
            {
              try
              {
                Image myImage = new Image();
                using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
                using (IsolatedStorageFileStream str = new IsolatedStorageFileStream(sym.BitmapFile, FileMode.Open, file))
                {
                  BitmapImage bmp = new BitmapImage();
                  // None makes the bitmap decode during SetSource, so PixelWidth and PixelHeight
                  // are already set when the image size is computed just after.
                  bmp.CreateOptions = BitmapCreateOptions.None;
                  bmp.SetSource(str);
                  myImage.Source = bmp;
                  myImage.Width = bmp.PixelWidth * RuleSettings.SymbolScale;
                  myImage.Height = bmp.PixelHeight * RuleSettings.SymbolScale;
                }
                // The icon is centred on the plain average of the sub-way's points. For points
                // (0,0), (10,0) and (10,10) the centre is (6.67, 3.33), and the margin shifts the
                // image left and up by half its size. Any failure, such as a missing file, skips
                // the icon silently.
                PointD c = new PointD();
                for (int j = 0; j < way.GeoPoints[sub_way].Length; j++)
                  c.Add(way.GeoPoints[sub_way][j].X, way.GeoPoints[sub_way][j].Y);
                myImage.Margin = new Thickness(c.X / way.GeoPoints[sub_way].Length - myImage.Width * 0.5, c.Y / way.GeoPoints[sub_way].Length - myImage.Height * 0.5, 0.0, 0.0);                
                CanvasElements[max_layer * sublayers_per_layer - 1].Add(new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, myImage));
              }
              catch (Exception)
              { }
            }
          }
          else if ((RuleSettings.WithoutCaption == false) && (sub_way == 0) && (instruction.GetType() == typeof(MapVector.Rule.Caption)))
          {
            MapVector.Rule.Caption capt = (MapVector.Rule.Caption)instruction;            
            string st_text=string.Empty;
            // A tag matches when it starts with TextKey, and the text is what follows one
            // separator character. With key "name", the tag "name=Elm" gives "Elm". If several
            // tags match, the last one wins.
            foreach (string tag in way.Tags)
              if (tag.StartsWith(capt.TextKey) == true)
                st_text = tag.Substring(capt.TextKey.Length + 1);
            if (st_text.Length > 0)
            {
              try
              {
                PointD mean = new PointD();
                for (int j = 0; j < way.GeoPoints[sub_way].Length; j++)
                  mean.Add(way.GeoPoints[sub_way][j].X, way.GeoPoints[sub_way][j].Y);
                mean.X /= way.GeoPoints[sub_way].Length;
                mean.Y /= way.GeoPoints[sub_way].Length;
                BoundingBox bb = new BoundingBox();
                if (RuleSettings.PreventCaptionOverlap == true)
                {
                  // The estimated box is 2 * margin_y tall and margin_y per character on each side
                  // of the anchor. With FontSize 10, FontSizeFactor 1 and ScaleFactor 1, margin_y
                  // is 5, so "Main" gets a box 40 wide and 10 tall around mean plus the caption
                  // offset. BoundingBox's Lat fields hold pixel y and its Lon fields hold pixel x
                  // here.
                  double margin_y = capt.FontSize * 0.5 * RuleSettings.FontSizeFactor * ScaleFactor;
                  bb.LatMin = mean.Y + capt.OffsetY - margin_y;
                  bb.LatMax = mean.Y + capt.OffsetY + margin_y;
                  bb.LonMin = mean.X + capt.OffsetX - margin_y * st_text.Length;
                  bb.LonMax = mean.X + capt.OffsetX + margin_y * st_text.Length;
                }
                // With overlap prevention off, bb stays default and is neither tested nor stored.
                if ((RuleSettings.PreventCaptionOverlap == false) || (IsInCaptionBoxes(bb) == false))
                {
                  TextBlock myText = new TextBlock();
                  myText.Text = st_text;
                  myText.Foreground = new SolidColorBrush(GetColorFromString(instruction.Fill));
                  myText.FontSize = capt.FontSize * RuleSettings.FontSizeFactor * ScaleFactor;
                  // The block spans the full canvas width with left-aligned text. Its left edge
                  // sits half a canvas width left of the anchor point.
                  myText.Width = CanvasSizeX;
                  myText.Height = capt.FontSize * 2 * RuleSettings.FontSizeFactor * ScaleFactor;
                  myText.TextAlignment = TextAlignment.Left;
                  myText.Margin = new Thickness(mean.X + capt.OffsetX - CanvasSizeX * 0.5, mean.Y + capt.OffsetY - capt.FontSize * 0.5 * RuleSettings.FontSizeFactor, 0.0, 0.0);
                  CanvasElements[max_layer * sublayers_per_layer - 1].Add(new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, myText));
                  if (RuleSettings.PreventCaptionOverlap == true)
                    caption_boxes.Add(bb);
                }
              }
              catch (Exception)
              { }
            }
          }
          else if (instruction.GetType() == typeof(Circle))
          {
            var circle = new Ellipse();
            // The rule radius is halved and scaled. Radius 8 with ScaleFactor 1 gives a 8x8
            // ellipse centred on the first point of the sub-way.
            double radius = ((Circle)instruction).Radius * ScaleFactor * 0.5;
            circle.Width = radius * 2;
            circle.Height = radius * 2;
            circle.Margin = new Thickness(way.GeoPoints[sub_way][0].X - radius, way.GeoPoints[sub_way][0].Y - radius, 0.0, 0.0);
            circle.Fill = new SolidColorBrush(GetColorFromString(instruction.Fill));
            shape = circle;
          }
          if (shape != null)
          {
            shape.Stroke = new SolidColorBrush(GetColorFromString(instruction.Stroke));
            // Way strokes use StrokeWidthFactor, whereas POI shapes use a fixed 0.5.
            shape.StrokeThickness = instruction.StrokeWidth * StrokeWidthFactor * ScaleFactor;
            shape.StrokeLineJoin = PenLineJoin.Round;
            // Any cap other than Round or Square falls back to Flat; both ends use the same cap.
            shape.StrokeStartLineCap = (instruction.StrokeLineCap == LineCap.Round) ? PenLineCap.Round : ((instruction.StrokeLineCap == LineCap.Square) ? PenLineCap.Square : PenLineCap.Flat);
            shape.StrokeEndLineCap = (instruction.StrokeLineCap == LineCap.Round) ? PenLineCap.Round : ((instruction.StrokeLineCap == LineCap.Square) ? PenLineCap.Square : PenLineCap.Flat);
            if (instruction.StrokeDashArray.Length > 0)
            {
              string[] strtable = instruction.StrokeDashArray.Split(',');
              DoubleCollection dblcoll = new DoubleCollection();
              for (int j = 0; j < strtable.Length; j++)
                dblcoll.Add(Convert.ToDouble(strtable[j], mCulEN));
              shape.StrokeDashArray = dblcoll;
            }
            // Only matters in unsorted mode: putting rows 1 to 3 at index 0 keeps them beneath
            // everything already in the bucket. In sorted mode RenderEnd reorders the bucket
            // anyway.
            if ((with_sorting == false) && (approved_rules[r].RowInStyleFile <= 3))//background
              CanvasElements[layer].Insert(0, new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, shape));
            else
              CanvasElements[layer].Add(new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, shape));
          }
        }
      }
      );
    }

    /// <summary>
    /// Every POI element goes into the topmost bucket (31), above all ways, regardless of any layer
    /// the POI may carry. Only the UI work is deferred; the rule list is read later inside the
    /// lambda.
    /// </summary>
    public override void RenderPOIClient(PointOfInterest poi, List<MapVector.Rule.Rule> approved_rules)
    {
      Deployment.Current.Dispatcher.BeginInvoke(() =>
      {
        for (int r = 0; r < approved_rules.Count; r++)
          for (int i = 0; i < approved_rules[r].Instructions.Count; i++)
          {
            Instruction instruction = approved_rules[r].Instructions[i];
            Shape shape = null;
            int layer = (max_layer * sublayers_per_layer) - 1;
            int temp_add = 0;
            if (instruction.GetType() == typeof(Circle))
            {
              var circle = new Ellipse();
              double radius = ((Circle)instruction).Radius * ScaleFactor * 0.5;
              circle.Width = radius * 2;
              circle.Height = radius * 2;
              circle.Margin = new Thickness(poi.Position.X - radius, poi.Position.Y - radius, 0.0, 0.0);
              circle.Fill = new SolidColorBrush(GetColorFromString(instruction.Fill));
              shape = circle;
            }
            else if ((RuleSettings.WithoutSymbols == false) && (instruction.GetType() == typeof(MapVector.Rule.Symbol)))
            {
              MapVector.Rule.Symbol sym = (MapVector.Rule.Symbol)instruction;
              if (sym.BitmapFile.Length > 0)
              {
                try
                {
                  Image myImage = new Image();
                  using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
                  using (IsolatedStorageFileStream str = new IsolatedStorageFileStream(sym.BitmapFile, FileMode.Open, file))
                  {
                    BitmapImage bmp = new BitmapImage();
                    bmp.CreateOptions = BitmapCreateOptions.None;
                    bmp.SetSource(str);
                    myImage.Source = bmp;
                    myImage.Width = bmp.PixelWidth * RuleSettings.SymbolScale;
                    myImage.Height = bmp.PixelHeight * RuleSettings.SymbolScale;
                  }
                  myImage.Margin = new Thickness(poi.Position.X - myImage.Width * 0.5, poi.Position.Y - myImage.Height * 0.5, 0.0, 0.0);
                  CanvasElements[layer].Add(new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, myImage));
                }
                catch (Exception)
                { }
              }
              else
              {
                // A symbol instruction with an empty BitmapFile falls back to a filled dot of
                // radius 2 * ScaleFactor at the POI position. It then gets a stroke like any other
                // shape.
                var circle = new Ellipse();
                double radius = 2 * ScaleFactor;
                circle.Width = radius * 2;
                circle.Height = radius * 2;
                circle.Margin = new Thickness(poi.Position.X - radius, poi.Position.Y - radius, 0.0, 0.0);
                circle.Fill = new SolidColorBrush(GetColorFromString(instruction.Fill));
                shape = circle;
              }
            }
            else if ((RuleSettings.WithoutCaption == false) && (instruction.GetType() == typeof(MapVector.Rule.Caption)))
            {
              MapVector.Rule.Caption capt = (MapVector.Rule.Caption)instruction;
              bool temp_peak = false;
              string st_text=string.Empty;
              foreach (string tag in poi.Tags)
                if (tag.StartsWith(capt.TextKey) == true)
                  st_text = tag.Substring(capt.TextKey.Length + 1);
              // temp_peak is only set here to false, so this branch never skips a caption.
              if (RuleSettings.WithoutNaturalPeakText == true)
                if (temp_peak == true)
                  continue;//for
              if (st_text.Length > 0)
              {
                try
                {

                  BoundingBox bb = new BoundingBox();
                  if (RuleSettings.PreventCaptionOverlap == true)
                  {
                    // Same box estimate as for way captions, but anchored directly on the POI
                    // position instead of a point average.
                    double margin_y = capt.FontSize * 0.5 * RuleSettings.FontSizeFactor * ScaleFactor;
                    bb.LatMin = poi.Position.Y + capt.OffsetY - margin_y;
                    bb.LatMax = poi.Position.Y + capt.OffsetY + margin_y;
                    bb.LonMin = poi.Position.X + capt.OffsetX - margin_y * st_text.Length;
                    bb.LonMax = poi.Position.X + capt.OffsetX + margin_y * st_text.Length;
                  }
                  if ((RuleSettings.PreventCaptionOverlap == false) || (IsInCaptionBoxes(bb) == false))
                  {
                    TextBlock myText = new TextBlock();
                    myText.Text = st_text;
                    myText.Foreground = new SolidColorBrush(GetColorFromString(instruction.Fill));
                    myText.FontSize = capt.FontSize * RuleSettings.FontSizeFactor * ScaleFactor;
                    myText.Width = CanvasSizeX;
                    myText.Height = capt.FontSize * 2 * RuleSettings.FontSizeFactor * ScaleFactor;
                    myText.TextAlignment = TextAlignment.Left;
                    myText.Margin = new Thickness(poi.Position.X + capt.OffsetX - CanvasSizeX * 0.5, poi.Position.Y + capt.OffsetY - capt.FontSize * 0.5 * RuleSettings.FontSizeFactor, 0.0, 0.0);
                    CanvasElements[layer + temp_add].Add(new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, myText));
                    if (RuleSettings.PreventCaptionOverlap == true)
                      caption_boxes.Add(bb);
                  }
                }
                catch (Exception)
                { }
              }
            }
            if (shape != null)
            {
              shape.Stroke = new SolidColorBrush(GetColorFromString(instruction.Stroke));
              // POI stroke width is half the rule width, scaled. StrokeWidth 2 with ScaleFactor 1
              // gives a 1 px stroke.
              shape.StrokeThickness = instruction.StrokeWidth * 0.5 * ScaleFactor;
              shape.StrokeLineJoin = PenLineJoin.Round;
              shape.StrokeStartLineCap = (instruction.StrokeLineCap == LineCap.Round) ? PenLineCap.Round : ((instruction.StrokeLineCap == LineCap.Square) ? PenLineCap.Square : PenLineCap.Flat);
              shape.StrokeEndLineCap = (instruction.StrokeLineCap == LineCap.Round) ? PenLineCap.Round : ((instruction.StrokeLineCap == LineCap.Square) ? PenLineCap.Square : PenLineCap.Flat);
              if (instruction.StrokeDashArray.Length > 0)
              {
                string[] strtable = instruction.StrokeDashArray.Split(',');
                DoubleCollection dblcoll = new DoubleCollection();
                for (int j = 0; j < strtable.Length; j++)
                  dblcoll.Add(Convert.ToDouble(strtable[j], mCulEN));
                shape.StrokeDashArray = dblcoll;
              }
              if ((with_sorting == false) && (approved_rules[r].RowInStyleFile <= 3))//background
                CanvasElements[layer].Insert(0, new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, shape));
              else
                CanvasElements[layer].Add(new MapRenderTargetCanvasSortItem(approved_rules[r].RowInStyleFile, shape));
            }
          }
      }
      );
    }


    /// <summary>
    /// Must be called after every way and POI of the tile has been queued. Its lambda runs after
    /// theirs, so all buckets are complete when they are flushed.
    /// </summary>
    public override void RenderEnd()
    {
      Deployment.Current.Dispatcher.BeginInvoke(() =>
      {
        for (int i = 0; i < max_layer * sublayers_per_layer; i++)
        {
          // A stable counting sort by RowInStyleFile. The first pass counts each row. The second
          // turns the counts into start offsets in ascending row order. The third pass reuses
          // segments as a per-row counter, starting at 0, to place each element at offset +
          // counter. Example rows [5,2,5,2,7]: counts {2:2,5:2,7:1}, offsets {2:0,5:2,7:4},
          // placement 2,0,3,1,4, giving 2,2,5,5,7 with ties kept in arrival order.
          if ((with_sorting == true) && (CanvasElements[i].Count>0))
          {
            SortedDictionary<long, long> segments = new SortedDictionary<long, long>();
            SortedDictionary<long, long> segments2 = new SortedDictionary<long, long>();
            for (int j = 0; j < CanvasElements[i].Count; j++)
            {
              var element = CanvasElements[i][j];
              if (segments.ContainsKey(element.RowInStyleFile) == true)
                segments[element.RowInStyleFile] = segments[element.RowInStyleFile] + 1;
              else
                segments.Add(element.RowInStyleFile, 1);
            }
            List<long> skeys = segments.Keys.ToList();
            long temp = 0;
            for (int j = 0; j < segments.Count; j++)
            {
              segments2.Add(skeys[j], temp);
              temp = temp + segments[skeys[j]];
            }
            segments = new SortedDictionary<long, long>();
            MapRenderTargetCanvasSortItem[] sort_appr = new MapRenderTargetCanvasSortItem[CanvasElements[i].Count];
            for (int j = 0; j < CanvasElements[i].Count; j++)
            {
              var element = CanvasElements[i][j];
              if (segments.ContainsKey(element.RowInStyleFile) == true)
                segments[element.RowInStyleFile] = segments[element.RowInStyleFile] + 1;
              else
                segments.Add(element.RowInStyleFile, 0);
              sort_appr[segments2[element.RowInStyleFile] + segments[element.RowInStyleFile]] = element;
            }
            // Lower style-file rows are added first and so sit beneath higher rows within the same
            // bucket.
            for (int j = 0; j < sort_appr.Length; j++)
              RenderCanvas.Children.Add(sort_appr[j].UIElement);
          }
          else
          {
            for (int j = 0; j < CanvasElements[i].Count; j++)
              RenderCanvas.Children.Add(CanvasElements[i][j].UIElement);
          }
        }
        // WriteableBitmap(RenderCanvas, null) rasterises the canvas with all its children.
        // Invalidate makes the pixels current before they are encoded.
        Bitmap.Bitmap = new WriteableBitmap(RenderCanvas, null);
        Bitmap.Bitmap.Invalidate();
        using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
        {
          // The folder is Folder[\ThemeFolder]\Zoom\X. It is created if missing so the
          // FileMode.Create stream below can open its file; the theme part is left out when
          // ThemeFolder is empty.
          string folder = Source.Folder + ((Source.ThemeFolder.Length == 0) ? string.Empty : "\\" + Source.ThemeFolder)+"\\" + Bitmap.Map.Zoom +
            "\\" + Bitmap.Map.X;
          if (file.DirectoryExists(folder) == false)
            file.CreateDirectory(folder);
          string filename = Source.Folder + ((Source.ThemeFolder.Length == 0) ? string.Empty : "\\" + Source.ThemeFolder) +"\\" + Bitmap.Map.ToString() + "." + Source.FileExtension;
          using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(filename, FileMode.Create, file))
          {
            // Encoded at the canvas size with orientation 0 and quality 100; any existing file of
            // the same name is replaced.
            System.Windows.Media.Imaging.Extensions.SaveJpeg(Bitmap.Bitmap, fs, (int)CanvasSizeX, (int)CanvasSizeY, 0, 100);
          }
        }
        // Runs the base class's end step only after the JPEG is written, still on the UI thread.
        BaseRenderEnd();
      });
    }

    /// <summary>
    /// Returns true as soon as any stored box satisfies bb.IsIn; with no stored boxes it returns
    /// false, so the first caption is always placed.
    /// </summary>
    protected bool IsInCaptionBoxes(BoundingBox bb)
    {
      foreach (BoundingBox box in caption_boxes)
        if (bb.IsIn(box) == true)
          return true;
      return false;
    }

    /// <summary>
    /// Accepts "#RRGGBB" or "#AARRGGBB". The hex digits are parsed to an int and split with
    /// BitConverter, where bytes[0] is blue and bytes[3] is alpha. "#FF8000" gives alpha 255, red
    /// FF, green 80, blue 00. "#80FF0000" gives alpha 80 and pure red. Any string without a leading
    /// "#" yields white.
    /// </summary>
    protected Color GetColorFromString(string col)
    {
      if (col.StartsWith("#") == true)
      {
        int value = Convert.ToInt32(col.Substring(1), 16);
        byte[] bytes = BitConverter.GetBytes(value);
        // Alpha is only read for strings longer than 7 characters; the 6-digit form is forced to
        // fully opaque.
        return Color.FromArgb((col.Length > 7) ? bytes[3] : (byte)255, bytes[2], bytes[1], bytes[0]);
      }
      return Colors.White;
    }
    private void BaseRenderEnd()
    {
      base.RenderEnd();
    }
  }

  /// <summary>
  /// Carries the map code, the loader id and an error flag for a finished render. Error can still
  /// be changed after construction, unlike the other two values.
  /// </summary>
  public class RenderDoneEventArgs : EventArgs
  {
    public RenderDoneEventArgs(string map_code, int loader_id, bool error)
    {
      MapCode = map_code;
      ID = loader_id;
      Error = error;
    }
    public int ID { get; protected set; }
    public string MapCode { get; protected set; }
    public bool Error { get; set; }
  }
}
