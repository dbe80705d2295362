// The host's part, not a phone API: the page shown, as text — each element's type, x:Name, text, items and
// state, indented by depth (collapsed elements without their children) — and its app bar.
using System.Collections;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
	public static class HostScreen
	{
		public static string Describe(PhoneApplicationPage page)
		{
			var text = new StringBuilder();
			Describe(page, 0, text);
			if (page.ApplicationBar is ApplicationBar bar && bar.IsVisible)
			{
				for (int i = 0; i < bar.Buttons.Count; i++)
					text.AppendLine($"appbar {i}: {bar.Buttons[i].Text}{(bar.Buttons[i].IsEnabled ? "" : " (disabled)")}");
				for (int i = 0; i < bar.MenuItems.Count; i++)
					text.AppendLine($"menu {i}: {bar.MenuItems[i].Text}{(bar.MenuItems[i].IsEnabled ? "" : " (disabled)")}");
			}
			return text.ToString();
		}

		static void Describe(FrameworkElement e, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).Append(e.GetType().Name);
			if (!string.IsNullOrEmpty(e.Name))
				text.Append(" #").Append(e.Name);
			foreach (string property in new[] { "Title", "Header", "Text", "Content" })
			{
				object value = e.GetType().GetProperty(property)?.GetValue(e);
				if (value != null && !(value is UIElement) && value.ToString().Length > 0)
					text.Append($" {property}=\"{value}\"");
			}
			if (e is Control c && !c.IsEnabled)
				text.Append(" (disabled)");
			if (e.GetType().GetProperty("IsChecked")?.GetValue(e) is bool check)
				text.Append(check ? " [x]" : " [ ]");
			if (e.Visibility == Visibility.Collapsed)
			{
				text.AppendLine(" (collapsed)");
				return;
			}
			text.AppendLine();
			if (e is ItemsControl items)
			{
				int index = 0;
				foreach (object item in (IEnumerable)items.ItemsSource ?? items.Items)
					if (!(item is UIElement))
						text.Append(' ', depth * 2 + 2).AppendLine($"[{index++}] {item.GetType().GetProperty("Name")?.GetValue(item) ?? item}");
			}
			foreach (FrameworkElement child in e.LogicalChildren)
				Describe(child, depth + 1, text);
		}
	}
}
