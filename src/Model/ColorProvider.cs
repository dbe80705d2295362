using System.Linq;
using System.Windows.Media;

namespace MyTrax.Model
{
    /// <summary>
    /// Class for calculating colors with different range of brighness between two predefined values (all values in 32 bits ARGB format).
    /// </summary>
    public class ColorProvider
    {
        /// <summary>
        /// Number of different colors in the range
        /// </summary>
        public int ItemCount { get; set; }

        /// <summary>
        /// RGB ingredients of the first color in the range in 32bit format (example: 0x 00 FF FF FF for white).
        /// </summary>
        public Color FirstColor { get; set; }

        /// <summary>
        /// RGB ingredients of the second color in the range in 32 bit format.
        /// </summary>
        public Color SecondColor { get; set; }

        /// <summary>
        /// RGB ingredients of the colors for text in the range in 32 bit format.
        /// </summary>
        public Color TextColor { get; set; }

        /// <summary>
        /// Set true if the range needs to be inverted.
        /// </summary>
        public bool IsInverted { get; set; }

        /// <summary>
        /// If true a gradient-filled color provider - else - a single-color color provider
        /// </summary>
        public bool IsGradient { get; set; }

        /// <summary>
        /// Construct a color provider with default settings.
        /// </summary>
        public ColorProvider()
        {
            // Defaults to 15 steps from red towards yellow.
            ItemCount = 15;
            FirstColor = Colors.Red;
            SecondColor = Colors.Yellow;
            TextColor = Colors.White;
            IsInverted = false;
            IsGradient = true;
        }       

        /// <summary>
        /// Construct a new color provider, by copying an existing color provider
        /// </summary>
        /// <param name="other"></param>
        public ColorProvider(ColorProvider other)
        {
            ItemCount = other.ItemCount;
            IsInverted = other.IsInverted;
            IsGradient = other.IsGradient;
            this.FirstColor = new Color() { A = other.FirstColor.A, R = other.FirstColor.R, G = other.FirstColor.G, B = other.FirstColor.B };
            this.SecondColor = new Color() { A = other.SecondColor.A, R = other.SecondColor.R, G = other.SecondColor.G, B = other.SecondColor.B };
            this.TextColor = new Color() { A = other.TextColor.A, R = other.TextColor.R, G = other.TextColor.G, B = other.TextColor.B };
        }


        /// <summary>
        /// Return a color corresponding to a location in a color space, ranging from firstColor and secondColor, defined in the constructor.
        /// </summary>
        /// <param name="index">index of the element for which you are looking for the color.</param>
        /// <param name="count">number of elements ranging between the first color and the second color, where the count'ith element will be secondColor (if index equals count), and if the index'th element equals 0 it will result in the color firstColor.</param>
        public Color GetColorForIndex(int index, int count)
        {
            // A single-colour provider always uses index 49 of 100, which is factor 0.49, just
            // short of halfway between the two colours. IsInverted has no effect in this case.
            if (!IsGradient)
            {
                // special "gradient" fills with only one color
                index = 49;
                count = 100;
            }
            else if (IsInverted)
            {
                // Inverting maps index 0 to count-1, so the range runs from the SecondColor end
                // back towards FirstColor.
                index = count - index - 1;
            }
            // Clamps index to 0..count-1, so the factor never reaches 1. With count 15, the last
            // index gives factor 14/15.
            if (index >= count) index = count - 1;
            if (index < 0) index = 0;

            double r1 = FirstColor.R, g1 = FirstColor.G, b1 = FirstColor.B;
            double r2 = SecondColor.R, g2 = SecondColor.G, b2 = SecondColor.B;
            // Each channel is interpolated linearly and truncated. For example, red (255,0,0) to
            // yellow (255,255,0) at index 7 of 15 gives G = 255*7/15 = 119.
            double factor = (double)index / count;

            // The result is always opaque; the alpha of FirstColor and SecondColor is ignored.
            Color color = new Color()
                {
                    A = 0xFF,
                    R = (byte)((r2 - r1) * factor + r1),
                    G = (byte)((g2 - g1) * factor + g1),
                    B = (byte)((b2 - b1) * factor + b1)
                };

            return color;
        }

        /// <summary>
        /// Uses ItemCount as the number of steps.
        /// </summary>
        public Color GetColorForIndex(int index)
        {
            return GetColorForIndex(index, ItemCount);
        }


        /// <summary>
        /// Makes a gradient from a lighter version of the colour (x1.7, capped at 255) to a darker
        /// one (x0.5). For example, R 200 gives 255 and 100. IsGradient and ItemCount are left
        /// unchanged.
        /// </summary>
        public void SetFromSingleColor(Color color)
        {
            double r = color.R, g = color.G, b = color.B;
            double lightenMultiplier = 1.7;
            double darkenMultiplier = 0.5;


            this.FirstColor = new Color() { 
                A = 0xFF,
                R = (byte)(r * lightenMultiplier > 0xFF ? 0xFF : r * lightenMultiplier),
                G = (byte)(g * lightenMultiplier > 0xFF ? 0xFF : g * lightenMultiplier),
                B = (byte)(b * lightenMultiplier > 0xFF ? 0xFF : b * lightenMultiplier)
            };

            this.SecondColor = new Color() { 
                A = 0xFF,
                R = (byte)(r * darkenMultiplier),
                G = (byte)(g * darkenMultiplier),
                B = (byte)(b * darkenMultiplier)
            };
        }
    }
}
