// Stands in for Silverlight's Storyboard: no animation is computed, Begin completes at once.
namespace System.Windows.Media.Animation
{
	public sealed class Storyboard : DependencyObject
	{
		public event EventHandler Completed;
		public void Begin() => Completed?.Invoke(this, EventArgs.Empty);
	}
}
