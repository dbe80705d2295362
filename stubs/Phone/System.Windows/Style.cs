// Stands in for Silverlight's Style, Setter and the templates: a style holds its setters (not applied: no renderer);
// a template keeps its XAML unparsed.
using System.Collections.Generic;
using System.Xml.Linq;

namespace System.Windows
{
	public class Style : DependencyObject
	{
		public Type TargetType { get; set; }
		public Style BasedOn { get; set; }
		public List<Setter> Setters { get; } = new List<Setter>();
	}

	public sealed class Setter : DependencyObject
	{
		public string Property { get; set; }
		public object Value { get; set; }
	}

	public abstract class FrameworkTemplate : DependencyObject
	{
		internal XElement Xaml;
	}

	public class DataTemplate : FrameworkTemplate { }
}
