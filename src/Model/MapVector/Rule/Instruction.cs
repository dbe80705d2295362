using System;

namespace MyTrax.Model.MapVector.Rule
{
    /// <summary>
    /// Available rendering instructions
    /// </summary>
    public class Instruction
    {
        /// <summary>
        /// RGB or color name 
        /// </summary>
        public string Fill { get; set; }

        /// <summary>
        /// Opacity of the fill color
        /// </summary>
        public double FillOpacity { get; set; }

        /// <summary>
        /// RGB or color name 
        /// </summary>
        public string Stroke { get; set; }

        /// <summary>
        /// Stroke width in SI units
        /// </summary>
        public double StrokeWidth { get; set; }

        /// <summary>
        /// Opacity of the stroke color
        /// </summary>
        public double StrokeOpacity { get; set; }

        /// <summary>
        /// LineCap.Butt,LineCap.Round,  LineCap.Square
        /// </summary>
        public LineCap StrokeLineCap { get; set; }

        /// <summary>
        /// Bit-Pattern transparent=0 opaque=1
        /// </summary>
        public byte StrokeDash { get; set; }

        /// <summary>
        /// Array separated by comma 8,2,8,2 square of 8 and 2
        /// </summary>
        public string StrokeDashArray { get; set; }  

        public Instruction()
        {
            // Color strings with eight hex digits put alpha first, then red, green and blue.
            Stroke = "#BB888888";
            StrokeWidth = 0.01d;
            StrokeOpacity = 1;
            StrokeLineCap = LineCap.Round;
            StrokeDash = 255;//Bitset transparent no dash  
            StrokeDashArray = string.Empty;
            //Areas
            Fill = "#88888888";
            FillOpacity=1;
        }
    }

    public class Area : Instruction
    {
        public string BitmapFile { get; set; }

        public Area()
        {
            BitmapFile = string.Empty;
        }
    }

    public class Caption : Instruction
    {
        public string TextKey { get; set; }
        public Anchor TextAnchor { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
        public string FontStyle { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        public Caption()
            : base()
        {
            // Matches the key the map reader writes name tags under ("name=...").
            TextKey = "name";
            TextAnchor = Anchor.Middle;
            FontSize = 8;
            FontFamily = "Arial";
            FontStyle = string.Empty;
            OffsetX = 0;
            OffsetY = 0;
        }
    }    

    public class Circle : Instruction
    {
        public double Radius { get; set; }

        public Circle()
            : base()
        {
            Radius = 5.0;
        }
    }

    /// <summary>
    /// Adds nothing to Instruction; the type alone distinguishes a line rule.
    /// </summary>
    public class Line : Instruction
    {    
        public Line(): base()
        {            
        }
    }
    
    public class Symbol : Instruction
    {
        public string BitmapFile { get; set; }

        public Symbol() : base()
        {
            BitmapFile = string.Empty;
        }
    }

    public class LineSymbol : Symbol
    {
        public bool Repeat { get; set; }
        public bool AlignCenter { get; set; }

        public LineSymbol() : base()
        {
            Repeat = false;
            AlignCenter = true;
        }
    }

    /// <summary>
    /// Adds nothing to Caption; the type alone distinguishes text drawn along a path.
    /// </summary>
    public class PathText : Caption
    {
        public PathText(): base(){}
    }
}
