using System;

namespace MyTrax.Model.MapVector.Rule
{
    /// <summary>
    /// How the rules are matched and drawn.
    /// </summary>
    public class RuleSettings
    {
        public bool RuleExactMatch { get; set; }
        public double TileClipTolerance { get; set; }
        public bool WithoutSymbols { get; set; }
        public bool WithoutCaption { get; set; }
        public bool WithoutNaturalPeakText { get; set; }
        public bool PreventCaptionOverlap { get; set; }
        public double SymbolScale { get; set; }
        public double FontSizeFactor { get; set; }

        public RuleSettings()
        {
            RuleExactMatch = true;
            TileClipTolerance = 16;
            PreventCaptionOverlap = true;
            SymbolScale = 1.0;
            FontSizeFactor = 1.0;
        }

        /// <summary>
        /// Strokes grow by half per zoom level from zoom 12 on, as map themes expect.
        /// </summary>
        public double GetStrokeWidthFactor(int zoom)
        {
            return Math.Pow(1.5, Math.Max(zoom - 12, 0));
        }
    }
}
