// Stands in for Silverlight's brushes, colours, transforms, geometries and collections of System.Windows.Media:
// they hold their values (nothing is drawn).
using System.Collections.ObjectModel;

namespace System.Windows.Media
{
	public struct Color
	{
		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }

		public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
		public static bool operator ==(Color x, Color y) => x.A == y.A && x.R == y.R && x.G == y.G && x.B == y.B;
		public static bool operator !=(Color x, Color y) => !(x == y);
		public override bool Equals(object o) => o is Color c && c == this;
		public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
		public override string ToString() => "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
	}

	public static class Colors
	{
		public static Color Black => Color.FromArgb(255, 0, 0, 0);
		public static Color Blue => Color.FromArgb(255, 0, 0, 255);
		public static Color DarkGray => Color.FromArgb(255, 169, 169, 169);
		public static Color Gray => Color.FromArgb(255, 128, 128, 128);
		public static Color Green => Color.FromArgb(255, 0, 128, 0);
		public static Color Purple => Color.FromArgb(255, 128, 0, 128);
		public static Color Red => Color.FromArgb(255, 255, 0, 0);
		public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
		public static Color White => Color.FromArgb(255, 255, 255, 255);
		public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
	}

	public abstract class Brush : DependencyObject
	{
		public double Opacity { get; set; } = 1;
	}

	public class SolidColorBrush : Brush
	{
		public SolidColorBrush(Color color) { Color = color; }
		public Color Color { get; set; }
	}

	public abstract class ImageSource : DependencyObject { }

	public class FontFamily
	{
		public FontFamily(string familyName) { Source = familyName; }
		public string Source { get; }
	}

	public abstract class CacheMode : DependencyObject { }

	public sealed class BitmapCache : CacheMode { }

	public abstract class Transform : DependencyObject { }

	public sealed class CompositeTransform : Transform
	{
		public double ScaleX { get; set; } = 1;
		public double ScaleY { get; set; } = 1;
		public double Rotation { get; set; }
		public double TranslateX { get; set; }
		public double TranslateY { get; set; }
	}

	public sealed class ScaleTransform : Transform
	{
		public double ScaleX { get; set; } = 1;
		public double ScaleY { get; set; } = 1;
	}

	public abstract class Geometry : DependencyObject { }

	public sealed class RectangleGeometry : Geometry
	{
		public Rect Rect { get; set; }
	}

	public sealed class PointCollection : Collection<Point> { }

	public sealed class DoubleCollection : Collection<double> { }

	public enum Stretch { None, Fill, Uniform, UniformToFill }

	/// <summary>
	/// Silverlight's enum also has Triangle.
	/// </summary>
	public enum PenLineCap { Flat, Square, Round }

	/// <summary>
	/// Only Round exists here, so Round is also the default value; Silverlight's enum has Miter,
	/// Bevel and Round, and Miter is the default.
	/// </summary>
	public enum PenLineJoin { Round }

	public static class VisualTreeHelper
	{
		/// <summary>
		/// Gives the logical parent; Silverlight walks the visual tree, where templated controls
		/// put their template parts in between.
		/// </summary>
		public static DependencyObject GetParent(DependencyObject reference) => (reference as FrameworkElement)?.Parent;
	}
}
