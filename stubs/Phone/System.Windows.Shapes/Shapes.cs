// Stands in for Silverlight's shapes: they hold fill, stroke and points (nothing is drawn).
using System.Windows.Media;

namespace System.Windows.Shapes
{
	public abstract class Shape : FrameworkElement
	{
		public Brush Fill { get; set; }
		public Brush Stroke { get; set; }
		public double StrokeThickness { get; set; } = 1;
		public DoubleCollection StrokeDashArray { get; set; }
		public double StrokeDashOffset { get; set; }
		/// <summary>
		/// The default here is Round, the only value that exists, while Silverlight's default is
		/// Miter.
		/// </summary>
		public PenLineJoin StrokeLineJoin { get; set; }
		public PenLineCap StrokeStartLineCap { get; set; }
		public PenLineCap StrokeEndLineCap { get; set; }
		public Stretch Stretch { get; set; }
	}

	public sealed class Ellipse : Shape { }

	public sealed class Rectangle : Shape { }

	public sealed class Line : Shape
	{
		public double X1 { get; set; }
		public double Y1 { get; set; }
		public double X2 { get; set; }
		public double Y2 { get; set; }
	}

	public sealed class Polygon : Shape
	{
		public PointCollection Points { get; set; } = new PointCollection();
	}

	public sealed class Polyline : Shape
	{
		public PointCollection Points { get; set; } = new PointCollection();
	}
}
