// Stands in for amCharts Quick Charts: a serial chart holds its data source and graphs (nothing is drawn).
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace AmCharts.Windows.QuickCharts
{
	public class SerialChart : Control
	{
		public IEnumerable DataSource { get; set; }
		public string CategoryValueMemberPath { get; set; }
		public ObservableCollection<SerialGraph> Graphs { get; } = new ObservableCollection<SerialGraph>();
	}

	public abstract class SerialGraph : DependencyObject
	{
		public string Title { get; set; }
		public string ValueMemberPath { get; set; }
	}

	public class LineGraph : SerialGraph { }

	public class AreaGraph : SerialGraph { }
}
